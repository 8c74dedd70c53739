namespace Braletor.Galrovio.UI.FileSystem.Interfaces
{
    using System.Threading.Tasks;

    using Braletor.Galrovio.Tools.Basic;

    /// <summary>
    /// Defines capabilities to show user interface of file manager
    /// </summary>
    public interface IFileSystemViewService
    {
        /// <summary>
        /// Open selecting directory window and get the directory selected
        /// </summary>
        /// <returns>The <see cref="EntityId" /> of directory item</returns>
        Task<EntityId> BrowseDirectory();

        /// <summary>
        /// Notify error message in frontend
        /// </summary>
        /// <param name="text">Error message to notify</param>
        void NotifyError(string text);

        /// <summary>
        /// Notify information message in frontend
        /// </summary>
        /// <param name="text">Information message to notify</param>
        void NotifyInfo(string text);

        /// <summary>
        /// Prompt for input with specified input object
        /// </summary>
        /// <typeparam name="T">Type of input object</typeparam>
        /// <param name="obj">Input object for configurating from software</param>
        Task<T> PromptForInput<T>(T obj);

        /// <summary>
        /// Select a directory in current file system of user's computer by system dialog
        /// </summary>
        /// <returns>Directory selected by user</returns>
        Task<string> SelectLocalDirectory();

        /// <summary>
        /// Select files in current file sytem of user's computer by system dialog
        /// </summary>
        /// <returns>Files selected by user</returns>
        Task<string[]> SelectLocalFiles();

        /// <summary>
        /// Show dilog and return user's operation result
        /// </summary>
        /// <param name="data">Dialog data to show</param>
        /// <returns>User's operation result</returns>
        Task<bool> ShowMessageDialog(MessageDialogData data);
    }
}
