namespace Braletor.Galrovio.UI.FileSystem.Interfaces
{
    using Entities;

    using Braletor.Galrovio.UI.Services;

    /// <summary>
    /// Defines capabilities of getting information from the context of file manager
    /// </summary>
    public interface IFileSystemReadonlyContext
    {
        /// <summary>
        /// Get command provider from current context
        /// </summary>
        /// <returns>Command provider of current context</returns>
        ICommandProvider GetCommandProvider();

        /// <summary>
        /// Get file items from which is copied
        /// </summary>
        /// <returns>File items of current context which is copied</returns>
        FileSystemItem[] GetCopyItems();

        /// <summary>
        /// Get current directory item
        /// </summary>
        /// <returns>Current directory item</returns>
        DirectoryItem GetCurrentDirectory();

        /// <summary>
        /// Get uploading directory item
        /// </summary>
        /// <returns>Uploading directory item</returns>
        DirectoryItem GetUploadingDirectory();

        /// <summary>
        /// Get currnet status
        /// </summary>
        /// <returns>Current status</returns>
        FileSystemStatus GetCurrentStatus();

        /// <summary>
        /// Get file items from which cut  of current context
        /// </summary>
        /// <returns>File items which is cut</returns>
        FileSystemItem[] GetCutItems();

        /// <summary>
        /// Get drag and drop parameter from current context
        /// </summary>
        /// <returns>Current drag and drop paramater of current context</returns>
        DropCommandParameter GetDropParameter();

        /// <summary>
        /// Get common data in current context. Commonly, it's an instance provided by a software.
        /// </summary>
        /// <returns>Common data set by software</returns>
        object GetExternalCommonData();

        /// <summary>
        /// Get file manager from current context
        /// </summary>
        /// <returns>File manager of current context</returns>
        IFileSystem GetFileSystem();

        /// <summary>
        /// Get file items of current context
        /// </summary>
        /// <returns>File item of current context</returns>
        FileSystemItem[] GetItems();

        /// <summary>
        /// Get keyword in current contenxt to research file system
        /// </summary>
        /// <returns>Keyword in current context</returns>
        string GetSearchKeyword();

        /// <summary>
        /// Get currently inputting keyword in current contenxt to research file system
        /// </summary>
        /// <returns>Currently inputing keyword in current context</returns>
        string GetInputtingKeyWord();

        /// <summary>
        /// Get file items selected of current context
        /// </summary>
        /// <returns>File items selected of current context</returns>
        FileSystemItem[] GetSelectedItems();

        /// <summary>
        /// Get view service of current context
        /// </summary>
        /// <returns>File system view service of current context</returns>
        IFileSystemViewService GetViewService();
    }
}
