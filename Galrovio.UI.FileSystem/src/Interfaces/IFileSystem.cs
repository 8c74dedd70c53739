using Braletor.Galrovio.UI.FileSystem.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Interfaces
{
    using System.Threading.Tasks;

    using Braletor.Galrovio.Tools.Basic;

    /// <summary>
    /// Defines capabilities of file manager for viewing and modifying file system tree.
    /// </summary>
    public interface IFileSystem : IFileBrowser, IFileSystemAvailability
    {
        /// <summary>
        /// Copy a file or directory to dstination directory. If destination directory doesn't have a file item with same name as source item, this method will create specified item with same name. If destination directory has specified file system item already but name is different from source item, the given name will be assigned to specified item. If destination directory has specified file system item and item has the same name as source item, this method will overwrite specified item when <see cref="overwrite" /> is true.
        /// </summary>
        /// <param name="sourceItem">Source file system item</param>
        /// <param name="destinationDirectory">Destination directory item</param>
        /// <param name="overwrite">Indicates allowing to overwrite item having same name as source item</param>
        /// <returns>The <see cref="ResultWrapper{TResult}" /> instance which includes copied file system item</returns>
        Task<ResultWrapper<FileSystemItem>> Copy(FileSystemItem sourceItem, DirectoryItem destinationDirectory, bool overwrite);
        /// <summary>
        /// Copy file or directory to destination directory. If destination directory doesn't have a file item with same name as source item, this method will create an item with same name in destination directory. If destination directory has an item with same name as source item already, this method will overwrite existing item when <see cref="overwrite" /> is true.
        /// </summary>
        /// <param name="sourceItemId">ID of source file system item</param>
        /// <param name="destinationDirectoryId">ID of destination directory item</param>
        /// <param name="overwrite">Indicates allowing to overwrite item having same name as source item</param>
        /// <returns>The <see cref="ResultWrapper{TResult}" /> instance which includes copied file system item</returns>
        Task<ResultWrapper<FileSystemItem>> Copy(EntityId sourceItemId, EntityId destinationDirectoryId, bool overwrite);

        /// <summary>
        /// Copy file or directory to destination directory. If destination directory doesn't have a file item with same name as source item, this method will create an item with same name in destination directory. If destination directory has an item with same name as source item already, this method will overwrite existing item when <see cref="overwrite" /> is true.
        /// </summary>
        /// <param name="sourceItems">All source file system items</param>
        /// <param name="destinationDirectory">Destination directory item</param>
        /// <param name="overwrite">Indicates allowing to overwrite item having same name as source item</param>
        /// <returns>The <see cref="ResultWrapper{TResult}" /> instance which includes copied file system items</returns>
        Task<ResultWrapper<FileSystemItem[]>> Copy(FileSystemItem[] sourceItems, DirectoryItem destinationDirectory, bool overwrite);

        /// <summary>
        /// Copy source items to destination directory. If destination directory doesn't have items with same name as source items, this method will create items with same name in destination directory. If destination directory has items with same name as source items already, this method will overwrite existing items where source items are in when <see cref="overwrite" /> is true.
        /// </summary>
        /// <param name="sourceItemIds">IDs of source file system items</param>
        /// <param name="destinationDirectoryId">ID of destination directory item</param>
        /// <param name="overwrite">Indicates allowing to overwrite item having same name as source item</param>
        /// <returns>The <see cref="ResultWrapper{TResult}" /> instance which includes copied file system items</returns>
        Task<ResultWrapper<FileSystemItem[]>> Copy(EntityId[] sourceItemIds, EntityId destinationDirectoryId, bool overwrite);

        /// <summary>
        /// Delete specified items
        /// </summary>
        /// <param name="items">File system items to be deleted</param>
        /// <returns>The <see cref="ResultWrapper"/> instance which includes whether actions to delete items are successful</returns>
        Task<ResultWrapper> Delete(FileSystemItem[] items);

        /// <summary>
        /// Delete specified items
        /// </summary>
        /// <param name="itemIds">IDs of file system items to be deleted</param>
        /// <returns>The <see cref="ResultWrapper"/> instance which includes whether actions to delete items are successful</returns>
        Task<ResultWrapper> Delete(EntityId[] itemIds);

        /// <summary>
        /// Create a directory with specified name in parent directory
        /// </summary>
        /// <param name="parent">Parent directory item</param>
        /// <param name="name">Indicates the name of new directory item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes new directory item</returns>
        Task<ResultWrapper<DirectoryItem>> MakeDirectory(DirectoryItem parent, string name);
        /// <summary>
        /// Create a directory with specified name in parent directory
        /// </summary>
        /// <param name="parentId">ID of the parent directory item</param>
        /// <param name="name">Indicates the name of new directory item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes new directory item</returns>
        Task<ResultWrapper<DirectoryItem>> MakeDirectory(EntityId parentId, string name);
        
        /// <summary>
        /// Move file or directory to destination directory. If destination directory doesn't have any item with same name as source item, this method will move source item to destination item. If destination directory has an item with same name as source item already, this method will overwrite existing item when <see cref="overwrite" /> is true.
        /// </summary>
        /// <param name="source">Source file system item</param>
        /// <param name="target">Destination directory item</param>
        /// <param name="overwrite">Indicates allowing to overwrite item having same name as source item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which indicates whether moving action is successful or not.</returns>
        Task<ResultWrapper> Move(FileSystemItem source, DirectoryItem target, bool overwrite);
        /// <summary>
        /// Move file or directory to destination directory. If destination directory doesn't have any item with same name as source item, this method will move source item to destination item. If destination directory has an item with same name as source item already, this method will overwrite existing item when <see cref="overwrite" /> is true.
        /// </summary>
        /// <param name="sourceId">ID of source file system item</param>
        /// <param name="targetId">ID of destination directory item</param>
        /// <param name="overwrite">Indicates allowing to overwrite item having same name as source item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which indicates whether moving action is successful or not.</returns>
        Task<ResultWrapper> Move(EntityId sourceId, EntityId targetId, bool overwrite);

        /// <summary>
        /// Move file or directory to destination directory. If destination directory doesn't have any item with same name as source item, this method will move source item to destination item. If destination directory has an item with same name as source item already, this method will overwrite existing item when <see cref="overwrite" /> is true.
        /// </summary>
        /// <param name="sources">Source file system items</param>
        /// <param name="target">Destination directory item</param>
        /// <param name="overwrite">Indicates allowing to overwrite item having same name as source item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which indicates whether moving action is successful or not.</returns>
        Task<ResultWrapper> Move(FileSystemItem[] sources, DirectoryItem target, bool overwrite);
        /// <summary>
        /// Move file or directory to destination directory. If destination directory doesn't have any item with same name as source item, this method will move source item to destination item. If destination directory has an item with same name as source item already, this method will overwrite existing item when <see cref="overwrite" /> is true.
        /// </summary>
        /// <param name="sourceIds">IDs of source file system items</param>
        /// <param name="targetId">ID of destination directory item</param>
        /// <param name="overwrite">Indicates allowing to overwrite item having same name as source item</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which indicates whether moving action is successful or not.</returns>
        Task<ResultWrapper> Move(EntityId[] sourceIds, EntityId targetId, bool overwrite);

        /// <summary>
        /// Rename specified item with given name
        /// </summary>
        /// <param name="item">File system item</param>
        /// <param name="newName">Name to be assigned to specified file system</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes whether renaming to specified item is successful.</returns>
        Task<ResultWrapper> Rename(FileSystemItem item, string newName);
        /// <summary>
        /// Rename specified item with given name
        /// </summary>
        /// <param name="itemId">ID of file system item</param>
        /// <param name="newName">Name to be assigned to specified file system</param>
        /// <returns>The <see cref="ResultWrapper" /> instance which includes whether renaming to specified item is successful.</returns>
        Task<ResultWrapper> Rename(EntityId itemId, string newName);

        /// <summary>
        /// Store specifed file items into file system
        /// </summary>
        /// <param name="target">Directory item for storing file system</param>
        /// <param name="filePaths">Paths of file system items</param>
        void Store(DirectoryItem target, string[] filePaths);
        /// <summary>
        /// Store specifed file items into file system
        /// </summary>
        /// <param name="targetId">ID of directory item for storing file system</param>
        /// <param name="filePaths">Paths of file system items</param>
        void Store(EntityId targetId, string[] filePaths);

        /// <summary>
        /// Store file items search by pattern and path of folder file items into file system
        /// </summary>
        /// <param name="target">Directory item for storing file system</param>
        /// <param name="folderPath">Paths of folder file item</param>
        /// <param name="pattern">Pattern for searching</param>
        void Store(DirectoryItem target, string folderPath, string pattern);
        /// <summary>
        /// Store file items search by pattern and path of folder file items into file system
        /// </summary>
        /// <param name="targetId">ID of directory item for storing file system</param>
        /// <param name="folderPath">Paths of folder file item</param>
        /// <param name="pattern">Pattern for searching</param>
        void Store(EntityId targetId, string folderPath, string pattern);
    }
}
