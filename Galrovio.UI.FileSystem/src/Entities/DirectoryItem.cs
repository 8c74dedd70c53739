using Braletor.Galrovio.Tools.Basic;

namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// Directory item in a file system.
    /// </summary>
    /// <seealso cref="FileSystemItem" />
    public class DirectoryItem
        : FileSystemItem
    {
        /// <summary>
        /// Creates a new instance of <see cref="DirectoryItem" />.
        /// </summary>
        /// <param name="id">Identifier of the item.</param>
        public DirectoryItem(EntityId id)
            : base(id)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="DirectoryItem" />.
        /// </summary>
        /// <param name="id">Identifier of the item.</param>
        /// <param name="sourceId">Identifier of the source item.</param>
        public DirectoryItem(EntityId id, EntityId sourceId)
            : base(id, sourceId)
        {
        }
        /// <summary>
        /// Creates new instance <see cref="DirectoryItem" /> from another directory item.
        /// </summary>
        /// <param name="directoryItem">The directory item.</param>
        public DirectoryItem(DirectoryItem directoryItem)
            :base((FileSystemItem)directoryItem)
        {
            // Name and IsEmpty are copied here because the base copy constructor does not copy
            // subclass members.
            Name = directoryItem.Name;
            IsEmpty = directoryItem.IsEmpty;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is empty.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is empty; otherwise, <c>false</c>.
        /// </value>
        public bool IsEmpty { get; set; }


        /// <inheritdoc />
        public sealed override string Name { get; set; }
    }
}
