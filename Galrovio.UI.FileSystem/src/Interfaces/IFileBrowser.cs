namespace Braletor.Galrovio.UI.FileSystem.Interfaces
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;

    using Entities;

    using Braletor.Galrovio.Tools.Basic;

    /// <summary>
    /// Defines capabilities of file manager for viewing file system tree and cannot modify file system tree.
    /// </summary>
    public interface IFileBrowser
    {
        /// <summary>
        /// After <see cref="IFileBrowser"/> operated with some action which changes file systems, event will be raised.
        /// </summary>
        event EventHandler Reset;

        /// <summary>
        /// Check whether specified file system item is avaliable for access
        /// </summary>
        /// <param name="item">File system item</param>
        /// <param name="accessType">Type of file system access</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes whether specified file system item is avaliable for access.</returns>
        Task<ResultWrapper> CanAccess(FileSystemItem item, FileSystemAccess accessType);
        /// <summary>
        /// Check whether specified file system item is avaliable for accessing
        /// </summary>
        /// <param name="itemId">ID of file system item</param>
        /// <param name="accessType">Type of file system access</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes whether specified file system item is avaliable for access.</returns>
        Task<ResultWrapper> CanAccess(EntityId itemId, FileSystemAccess accessType);

        /// <summary>
        /// Execute a file item
        /// </summary>
        /// <param name="itemId">ID of file item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which indicates the execution is successful or not.</returns>
        Task<ResultWrapper> Execute(EntityId itemId);
        /// <summary>
        /// Execute a file item
        /// </summary>
        /// <param name="file">file item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which indicates the execution is successful or not.</returns>
        Task<ResultWrapper> Execute(FileItem file);

        /// <summary>
        /// Check whether specified file system item already exists.
        /// </summary>
        /// <param name="item">File system item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes whether specifyied file system item already exists.</returns>
        Task<ResultWrapper> Exists(FileSystemItem item);
        /// <summary>
        /// Check whether specified file system item already exists.
        /// </summary>
        /// <param name="itemId">ID of file system item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes whether specifyied file system item already exists.</returns>
        Task<ResultWrapper> Exists(EntityId itemId);

        /// <summary>
        /// Generate a thumbnail image of specified file system item
        /// </summary>
        /// <param name="item">File system item</param>
        /// <param name="size">Size of thumbnail</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes the thumbnail image</returns>
        Task<ResultWrapper<ImageSource>> GenerateThumbnail(FileSystemItem item, Size size);
        /// <summary>
        /// Generate a thumbnail image of specified file item
        /// </summary>
        /// <param name="itemId">ID of file system item</param>
        /// <param name="size">Size of Thumbnail</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes the thumbnail image</returns>
        Task<ResultWrapper<ImageSource>> GenerateThumbnail(EntityId itemId, Size size);

        /// <summary>
        /// Generate URI of thumbnail with specified size
        /// </summary>
        /// <param name="item">File system item</param>
        /// <param name="size">Size of thumbnail image</param>
        /// <returns>URI of thumbnail image</returns>
        Task<string> GenerateThumbnailUri(FileSystemItem item, Size size);

        /// <summary>
        /// Generate URI of thumbnail with specified size
        /// </summary>
        /// <param name="itemId">ID of file system item</param>
        /// <param name="size">Size of thumbnail image</param>
        /// <returns>URI of thumbnail image</returns>
        Task<string> GenerateThumbnailUri(EntityId itemId, Size size);

        /// <summary>
        /// Get full path of specified file system item from root directory
        /// </summary>
        /// <param name="item">File system item</param>
        /// <param name="recursive">Indicates whether retrieving path should be recusive</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes full path of specified file system item.</returns>
        Task<ResultWrapper<DirectoryItem[]>> GetParent(FileSystemItem item, bool recursive);
        /// <summary>
        /// Get full path of specified file system item from root directory
        /// </summary>
        /// <param name="itemId">ID of file system item</param>
        /// <param name="recursive">Indicates whether retrieving path should be recursive</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes full path of specified file system item.</returns>
        Task<ResultWrapper<DirectoryItem[]>> GetParent(EntityId itemId, bool recursive);

        /// <summary>
        /// Get root directory of file system.
        /// </summary>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes root directory</returns>
        Task<ResultWrapper<DirectoryItem>> GetRootDirectory();

        /// <summary>
        /// List items of specified directory
        /// </summary>
        /// <param name="directory">Directory item</param>
        /// <param name="options">Configuration of listing item of directory</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes all items of specified directory</returns>
        Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(DirectoryItem directory, ListItemOptions options);
        /// <summary>
        /// List items of specified directory
        /// </summary>
        /// <param name="directoryId">ID of directory item</param>
        /// <param name="options">Configuration of listing item of directory</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes all items of specified directory</returns>
        Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(EntityId directoryId, ListItemOptions options);

        /// <summary>
        /// Pop up dialog to view detail of specified file system item
        /// </summary>
        /// <param name="itemId">ID of file system item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes whether popping up dialog action is successful or not.</returns>
        Task<ResultWrapper> ViewDetail(EntityId itemId);
        /// <summary>
        /// Pop up dialog to view detail of specified file system item
        /// </summary>
        /// <param name="item">File system item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes whether popping up dialog action is successful or not.</returns>
        Task<ResultWrapper> ViewDetail(FileSystemItem item);
    }
}
