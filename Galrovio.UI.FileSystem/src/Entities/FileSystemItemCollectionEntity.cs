using System.Collections.Generic;

namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// File system item collection information.
    /// </summary>
    /// <seealso cref="System.Collections.Generic.List{FileSystemItem}" />
    public class FileSystemItemCollectionEntity
        : List<FileSystemItem>
    {
        /// <summary>
        /// Creates a new instance of <see cref="FileSystemItemCollectionEntity"/>.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="totalCount">The total count.</param>
        public FileSystemItemCollectionEntity(
            IEnumerable<FileSystemItem> items,
            int totalCount)
            : base(items)
        {
            // TotalCount is stored separately from Count, so it can exceed the number of items
            // held, for example a page of 20 out of 135.
            TotalCount = totalCount;
        }

        /// <summary>
        /// Gets the total count.
        /// </summary>
        public int TotalCount { get; }
    }
}
