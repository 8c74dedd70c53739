using Braletor.Galrovio.UI.FileSystem.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Events
{
    /// <summary>
    /// An event for a command execution.
    /// </summary>
    /// <seealso cref="FileSystemEventArgs" />
    public class FileSystemCommandEventArgs
        : FileSystemEventArgs
    {
        /// <summary>
        /// Creates a new instance of <see cref="FileSystemCommandEventArgs"/>.
        /// </summary>
        /// <param name="id">Event Id.</param>
        /// <param name="data">Execution data.</param>
        internal FileSystemCommandEventArgs(
            string id,
            ExecutionData data)
            : base(id)
        {
            // The id is passed in rather than generated, so a command event can share the id of a
            // related event.
            Data = data;
        }

        /// <summary>
        /// Gets the execution data.
        /// </summary>
        public ExecutionData Data { get; }

    }
}
