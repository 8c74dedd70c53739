namespace Braletor.Galrovio.UI.FileSystem.Interfaces
{
    using System.Threading.Tasks;

    using Entities;

    using Braletor.Galrovio.Tools.Basic;

    /// <summary>
    /// Defines capabilities of file system for checking availability of file manager's commands
    /// </summary>
    public interface IFileSystemAvailability
    {
        /// <summary>
        /// Check whether specified items are avaliable to copy to directory.
        /// </summary>
        /// <param name="items">File system items</param>
        /// <param name="directory">Directory item</param>
        /// <returns>The <see cref="ResultWrapper{TResult}" /> instance which indicates whether specified items are avalible to copy to directory or not.</returns>
        Task<ResultWrapper<bool>> CanCopyTo(FileSystemItem[] items, DirectoryItem directory);

        /// <summary>
        /// Check whether specified items could be deleted in specified file system
        /// </summary>
        /// <param name="items">File system items</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which indicates whether items could be deleted in specified file system or not.</returns>
        Task<ResultWrapper<bool>> CanDelete(FileSystemItem[] items);

        /// <summary>
        /// Check whether specified directory could be created in parent directory
        /// </summary>
        /// <param name="parent">Parent directory item</param>
        /// <param name="directory">Directory item to be created in parent directory item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which indicates whether specified directory could be created in parent directory or not.</returns>
        Task<ResultWrapper<bool>> CanMakeDirectory(DirectoryItem parent, DirectoryItem directory);

        /// <summary>
        /// Check whether specified items are avaliable to move to directory.
        /// </summary>
        /// <param name="items">File system items</param>
        /// <param name="directory">Directory item</param>
        /// <returns>The <see cref="ResultWrapper{TResult}" /> instance which indicates whether specified items are avalible to move to directory or not.</returns>
        Task<ResultWrapper<bool>> CanMoveTo(FileSystemItem[] items, DirectoryItem directory);

        /// <summary>
        /// Check whether specified item could be rename
        /// </summary>
        /// <param name="item">File system item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which indicates whether specified item could be renamed or not.</returns>
        Task<ResultWrapper<bool>> CanRename(FileSystemItem item);

        /// <summary>
        /// Check whether specified directory could be uploaded to directory.
        /// </summary>
        /// <param name="directory">A list of directory item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which indicates whether specified directory could be uploaded to directory or not.</returns>
        Task<ResultWrapper<bool>> CanUploadTo(DirectoryItem directory);

        /// <summary>
        /// Check whether specified file item could be view detail, if directory item is specified, the method will retrun false.
        /// </summary>
        /// <param name="item">File system item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which indicates whether specified file item could be view detail</returns>
        Task<ResultWrapper<bool>> CanViewDetail(FileSystemItem item);
    }
}
