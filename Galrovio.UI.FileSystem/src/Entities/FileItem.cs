using System;
using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.Tools.OS;

namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// File item in a file system.
    /// </summary>
    /// <seealso cref="FileSystemItem" />
    public class FileItem
        : FileSystemItem
    {
        /// <summary>
        /// Creates a new instance of <see cref="FileItem" />.
        /// </summary>
        /// <param name="id">Identifier of the item.</param>
        public FileItem(EntityId id)
            : base(id)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="FileItem" />.
        /// </summary>
        /// <param name="id">Identifier of the item.</param>
        /// <param name="sourceId">Identifier of the source item.</param>
        public FileItem(EntityId id, EntityId sourceId)
            : base(id, sourceId)
        {
        }

        /// <summary>
        /// Creates new instance <see cref="FileItem" /> from another file item.
        /// </summary>
        /// <param name="fileItem">The file item.</param>
        public FileItem(FileItem fileItem)
            :base((FileSystemItem)fileItem)
        {
            // Version is not copied, so a copy always starts with a null Version.
            Name = fileItem.Name;
            Size = fileItem.Size;
        }

        private FileName _file;
        private string _name;

        /// <summary>
        /// Gets the extension.
        /// </summary>
        public string Extension => _file?.Extension;

        /// <inheritdoc />
        public sealed override string Name
        {
            get => _name;
            set
            {
                _name = value;
                // Each set of Name parses the name again with FileName, so Extension and
                // NameWithoutExtension always match the current name.
                _file = new FileName(value);
            }
        }

        /// <summary>
        /// Gets the name without extension.
        /// </summary>
        public string NameWithoutExtension => _file?.NameWithoutExtension;

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        public string Version { get; set; }
    }
}
