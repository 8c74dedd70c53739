namespace Braletor.Galrovio.UI.FileSystem.Interfaces
{
    using System;
    using System.Threading.Tasks;

    using Entities;

    using Braletor.Galrovio.Tools.Basic;

    /// <summary>
    /// Defines capabilities of managing selection
    /// </summary>
    public interface IFileSystemSelectionService
    {
        /// <summary>
        /// When current selection is available to changed, the event will be raised.
        /// </summary>
        event EventHandler<EntityId> CanSelectChanged;
        /// <summary>
        /// When current selection given in the context is changed, the event will be raised.
        /// </summary>
        event EventHandler<EntityId> SelectionChanged;

        /// <summary>
        /// Add file system item into selection.
        /// </summary>
        /// <param name="item">File system item to be added</param>
        /// <returns>The <see cref="EntityId" /> of added file system item</returns>
        Task<EntityId> AddToSelection(FileSystemItem item);

        /// <summary>
        /// Check whteher specified file system item can be selected in selection service
        /// </summary>
        /// <param name="item">File system item to be selected</param>
        /// <returns>The vlaue true means the item can be added to selection, false means the item can't be added to selection.</returns>
        Task<bool> CanSelect(FileSystemItem item);

        /// <summary>
        /// Clear all file system items in selection
        /// </summary>
        /// <returns>The vlaue true means all file system items in selection has been cleared, false means the items in selection remains.</returns>
        Task<bool> ClearSelection();

        /// <summary>
        /// Get all file system selected
        /// </summary>
        /// <returns>All file system items selected</returns>
        Task<FileSystemItem[]> GetSelection();

        /// <summary>
        /// Remove file system item from selection
        /// </summary>
        /// <param name="item">File system item to remove</param>
        /// <returns>The <see cref="EntityId" /> of removed file system item</returns>
        Task<EntityId> RemoveFromSelection(FileSystemItem item);
    }
}
