using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.Tools.Logger;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Braletor.Galrovio.UI.FileSystem.Services
{
    /// <summary>
    /// Provides base selection operations for file system items.
    /// </summary>
    public class BaseFileSystemSelectionService
        : LogObject, IFileSystemSelectionService
    {
        /// <summary>
        /// The list is created on first use, so an instance that is never selected from allocates
        /// nothing.
        /// </summary>
        private List<FileSystemItem> _selection;

        /// <summary>
        /// Collection of currently selected items.
        /// </summary>
        private List<FileSystemItem> Selection => _selection ?? (_selection = new List<FileSystemItem>());

        /// <summary>
        /// Adds an item to the current selection if allowed.
        /// </summary>
        /// <param name="item">The item to add.</param>
        /// <returns>
        ///     A task that represents the asynchronous operation. The task result contains the identifier of the added item,
        ///     or <c>null</c> if the operation fails or the item is already selected.
        /// </returns>
        public async Task<EntityId> AddToSelection(FileSystemItem item)
        {
            if (item == null) return null;
            var canSelect = await CanSelect(item);
            if (!canSelect) return null;
            // Items are matched by Id rather than by reference, so a second instance with the same
            // Id is treated as already selected and nothing is added or raised.
            if (Selection.Count == 0
                || Selection.All(i => i.Id != item.Id))
            {
                // The event is raised only after the list has changed, so handlers that call
                // GetSelection already see the new item.
                Selection.Add(item);
                OnSelectionChanged(item.Id);
                return item.Id;
            }

            return null;
        }

        /// <summary>
        /// Determines whether the specified item can be selected.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <returns>
        ///     A task that represents the asynchronous operation. The task result indicates whether the item can be selected.
        /// </returns>
        public virtual Task<bool> CanSelect(FileSystemItem item)
        {
            if (item == null) return Task.FromResult(false);

            return Task.FromResult(true);
        }

        /// <summary>
        /// Occurs when the selectability of an item changes.
        /// </summary>
        public event EventHandler<EntityId> CanSelectChanged;

        /// <summary>
        /// Clears the current selection.
        /// </summary>
        /// <returns>
        ///     A task that represents the asynchronous operation. The task result indicates whether the operation succeeded.
        /// </returns>
        public Task<bool> ClearSelection()
        {
            // Any exception from clearing is reported as a false result instead of being thrown.
            // No SelectionChanged event is raised here, even when items were removed.
            try
            {
                Selection.Clear();
                return Task.FromResult(true);
            }
            catch (Exception)
            {
                return Task.FromResult(false);
            }
        }

        /// <summary>
        /// Gets the currently selected items.
        /// </summary>
        /// <returns>
        ///     A task that represents the asynchronous operation. The task result is an array of selected items.
        /// </returns>
        public Task<FileSystemItem[]> GetSelection()
        {
            // A copy is returned, so callers can iterate it while the selection keeps changing.
            return Task.FromResult(Selection.ToArray());
        }

        /// <summary>
        /// Removes an item from the current selection.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        /// <returns>
        ///     A task that represents the asynchronous operation. The task result contains the identifier of the removed item,
        ///     or <c>null</c> if the item was not selected.
        /// </returns>
        public Task<EntityId> RemoveFromSelection(FileSystemItem item)
        {
            if (item == null) return Task.FromResult<EntityId>(null);
            // The presence check uses Id, but List.Remove uses Equals, which FileSystemItem also
            // bases on Id. The item removed is therefore the stored instance with a matching Id.
            if (Selection.Count > 0
                && Selection.Any(i => i.Id == item.Id))
            {
                Selection.Remove(item);
                OnSelectionChanged(item.Id);

                return Task.FromResult(item.Id);
            }

            return Task.FromResult<EntityId>(null);
        }

        /// <summary>
        /// Occurs when the selection has changed.
        /// </summary>
        public event EventHandler<EntityId> SelectionChanged;

        /// <summary>
        /// Raises the <see cref="SelectionChanged"/> event.
        /// </summary>
        /// <param name="id">The identifier of the changed item.</param>
        protected void OnSelectionChanged(EntityId id)
        {
            SelectionChanged?.Invoke(this, id);
        }
    }
}
