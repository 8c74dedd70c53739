using System.Threading.Tasks;
using Braletor.Galrovio.UI.FileSystem.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Interfaces
{
    using System;

    using Braletor.Galrovio.UI.Services;

    /// <summary>
    /// Defines capabilities of modifying the context of file manager
    /// </summary>
    public interface IFileSystemContext : IFileSystemReadonlyContext
    {
        /// <summary>
        /// Add file items into current context
        /// </summary>
        /// <param name="items">File items to be added</param>
        void AddItems(FileSystemItem[] items);

        /// <summary>
        /// Change current directory to specifed directory item
        /// </summary>
        /// <param name="directory">Directory item to be assigned to current directory </param>
        /// <returns>A task to change current directory</returns>
        Task ChangeDirectory(DirectoryItem directory);

        /// <summary>
        /// Insert file items to specified position in current context
        /// </summary>
        /// <param name="items">File items to be inserted</param>
        /// <param name="index">Insert position</param>
        void InsertItems(FileSystemItem[] items, int index);
        
        /// <summary>
        /// Refresh items in current context. if search is true, the method will research item according to current keyword, otherwise, it will list items of current directory.
        /// </summary>
        /// <param name="search">Indicates searching items or not</param>
        /// <returns>A task to refresh file system</returns>
        Task RefreshFileSystem(bool search);

        /// <summary>
        /// Remove file items from current context
        /// </summary>
        /// <param name="items">File items to be removed</param>
        void RemoveItems(FileSystemItem[] items);
        
        /// <summary>
        /// Run callback with loading progress bar
        /// </summary>
        /// <param name="action">Callback to execute</param>
        /// <returns>A task to run callback with loading progress bar</returns>
        Task RunWithLoading(Func<Task> action);

        /// <summary>
        /// Set command provider to current context
        /// </summary>
        /// <param name="provider">Command provider to be assigned in current context</param>
        void SetCommandProvider(ICommandProvider provider);

        /// <summary>
        /// Set file items which is copied
        /// </summary>
        /// <param name="items">File items to be set</param>
        void SetCopyItems(FileSystemItem[] items);

        /// <summary>
        /// Set file items which is cut
        /// </summary>
        /// <param name="items">File items to be set</param>
        void SetCutItems(FileSystemItem[] items);

        /// <summary>
        /// Set drop paramter to current context
        /// </summary>
        /// <param name="parameter">Drop paramater to be set</param>
        void SetDropParameter(DropCommandParameter parameter);

        /// <summary>
        /// Set keyword in file manager
        /// </summary>
        /// <param name="keyword">Keyword to be set</param>
        void SetSearchKeyword(string keyword);

        /// <summary>
        /// Set uploading directory in current context
        /// </summary>
        /// <param name="directoryItem">Uploading directory</param>
        void SetUploadingDirectory(DirectoryItem directoryItem);

        /// <summary>
        /// Update file item of current context according parameters
        /// </summary>
        /// <param name="item">File item to be updated</param>
        /// <param name="propertyName">Property of file item to be changed</param>
        /// <param name="value">Value to be set</param>
        void UpdateItem(FileSystemItem item, string propertyName, object value);
    }
}
