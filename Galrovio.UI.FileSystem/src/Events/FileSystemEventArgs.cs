using System;

namespace Braletor.Galrovio.UI.FileSystem.Events
{
    /// <summary>
    /// AN event for an action of the file system, like open, close, copy, paste, download, upload, delete, recover, etc.
    /// </summary>
    /// <seealso cref="EventArgs" />
    public class FileSystemEventArgs
        : EventArgs
    {
        /// <summary>
        /// Creates a new instance of <see cref="FileSystemEventArgs"/>.
        /// </summary>
        internal FileSystemEventArgs()
            : this(Guid.NewGuid().ToString())
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="FileSystemEventArgs"/>.
        /// </summary>
        /// <param name="id">Event Id.</param>
        internal FileSystemEventArgs(
            string id)
        {
            // The parameterless constructor supplies a new GUID string, so every event built that
            // way has its own id.
            Id = id;
        }

        /// <summary>
        /// Gets the event Id.
        /// </summary>
        public string Id { get; }

    }
}
