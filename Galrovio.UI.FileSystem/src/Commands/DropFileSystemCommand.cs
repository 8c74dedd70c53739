/*
 * Moves dragged items onto the directory they were dropped on. It derives straight from
 * FileSystemCommand and receives its context through the constructor, because its parameter is a
 * DropCommandParameter rather than the context. FileSystemCanExecute and FileSystemExecute apply
 * matching checks: the drop element's DataContext must be a DirectoryItemViewModel and the dragged
 * data a List<object>. The can-execute check also rejects a target that is among the dragged
 * items, while execute rejects an empty list. A successful move removes the items from the current
 * listing and stores a DropExecutionData for the Executed event raised by the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;
using Braletor.Galrovio.UI.FileSystem.ViewModels;
using Braletor.Galrovio.UI.Services;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    /// 移动操作
    /// </summary>
    internal class DropFileSystemCommand
        : FileSystemCommand
    {
        #region Ctor

        /// <summary>
        ///   Initializes a new instance of the <see cref="DropFileSystemCommand" /> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public DropFileSystemCommand(IFileSystemContext context)
        {
            this.Context = context;
        }

        #endregion

        #region Private Properties

        /// <summary>
        ///   Gets the Context.
        /// </summary>
        private IFileSystemContext Context { get; }

        /// <summary>
        /// Cached after the first lookup; the ViewService property resolves it from the container
        /// on first use.
        /// </summary>
        private IFileSystemViewService _viewService;

        /// <summary>
        ///   Gets the ViewService.
        /// </summary>
        private IFileSystemViewService ViewService => _viewService ?? (_viewService = Container.GetService<IFileSystemViewService>());
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the key which identifies the command.
        /// </summary>
        /// <returns>The key.</returns>
        public override string GetCommandKey()
        {
            // A literal key, where the other commands use the name of a PredefinedCommands member.
            return "Drop";
        }

        /// <summary>Determines whether this instance can execute.</summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        protected override bool FileSystemCanExecute(object parameter)
        {
            if (!(parameter is DropCommandParameter command))
            {
                return false;
            }

            var target = command.Element.DataContext;
            if (!(target is DirectoryItemViewModel))
            {
                return false;
            }

            if (!(command.Data is List<object> items))
            {
                return false;
            }

            // Rejects dropping a directory onto itself, since the target view model must not be
            // one of the dragged objects.
            return items.Contains(target) == false;
        }

        /// <summary>
        ///   Executes the specified parameter.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The task.</returns>
        protected override async Task FileSystemExecute(string id, object parameter)
        {
            try
            {
                if (!(parameter is DropCommandParameter command))
                {
                    return;
                }

                var target = command.Element.DataContext;
                if (!(target is DirectoryItemViewModel directory))
                {
                    return;
                }

                // Unlike FileSystemCanExecute, this also stops on an empty list, so no move call
                // is made with zero items.
                if (!(command.Data is List<object> items) || items.Count == 0)
                {
                    return;
                }

                // Every dragged object must be a FileSystemItemViewModel; any other type makes
                // Cast throw, and the outer catch logs it and shows the move-failed notice.
                var fileSystemItems = items.Cast<FileSystemItemViewModel>()
                                           .Select(facade => facade.Model)
                                           .ToArray();
                await Context.RunWithLoading(
                    async () =>
                    {
                        try
                        {
                            ResultWrapper dropResult;
                            // A single item goes to the single-item Move overload; two or more use
                            // the array overload, with the same target directory and flag.
                            if (fileSystemItems.Length == 1)
                            {
                                dropResult = await Context.GetFileSystem()
                                                          .Move(fileSystemItems.First(), directory.Directory, true);
                            }
                            else
                            {
                                dropResult = await Context.GetFileSystem()
                                                          .Move(fileSystemItems, directory.Directory, true);
                            }
                            
                            
                            if (dropResult.Result == Result.Succeeded)
                            {
                                // The moved items have left the directory on show, so they are
                                // removed from its listing.
                                Context.RemoveItems(fileSystemItems);
                                ViewService.NotifyInfo("移动成功");
                                
                                // Result is set to Success explicitly alongside the dropped items
                                // and the target directory's id.
                                SetExecutionData(
                                    id, 
                                    new DropExecutionData
                                    {
                                        Result = ExecutionResult.Success,
                                        DroppedItems = fileSystemItems,
                                        TargetDirectoryId = directory.Directory.Id
                                    });
                            }
                            else
                            {
                                ViewService.NotifyError("移动失败");
                            }
                        }
                        catch (Exception exception)
                        {
                            // Errors raised inside the loading callback are handled here; the
                            // outer catch covers the parameter checks and the cast.
                            Error(exception);

                            ViewService.NotifyError("移动失败");
                        }
                    });
            }
            catch (Exception exception)
            {
                Error(exception);

                ViewService.NotifyError("移动失败");
            }
        }

        #endregion
    }
}
