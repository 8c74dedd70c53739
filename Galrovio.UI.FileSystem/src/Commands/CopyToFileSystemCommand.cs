/*
 * Copies the selected items into a directory the user picks, using one file-system call, and
 * updates the visible listing when that directory is the one on show. Execute first awaits the
 * directory browser, then runs the copy inside the context's loading wrapper. On success it stores
 * a CopyToExecutionData under the execution id, which the base command removes and passes to its
 * Executed event once Execute returns. Cancelling, a failed result or an exception stores nothing,
 * so Executed then carries null data.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    ///   复制到操作
    /// </summary>
    public class CopyToFileSystemCommand : FileSystemContextCommand
    {
        #region Protected Methods

        /// <summary>
        /// Gets the key which identifies the command.
        /// </summary>
        /// <returns>The key.</returns>
        public override string GetCommandKey()
        {
            return PredefinedCommands.CopyTo.Name();
        }

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        protected override bool CanExecute(IFileSystemContext context)
        {
            // Copying needs a non-empty selection; when the parameter is not a context, the base
            // FileSystemCanExecute allows execution without calling this.
            return IsAnyItemSelected(context);
        }

        /// <summary>
        /// Executes the specified context.
        /// </summary>
        /// <param name="executionId"></param>
        /// <param name="context">The context.</param>
        /// <returns>The task.</returns>
        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                // A null id means the browser closed without a choice, so the command returns
                // before any copy or notification.
                var directoryId = await context.GetViewService().BrowseDirectory();
                if (directoryId == null)
                {
                    return;
                }

                // Everything after the directory choice runs inside the loading wrapper, so the
                // browse dialog itself is not covered by it.
                await context.RunWithLoading(
                    async () =>
                    {
                        // The selection is read when the copy starts, and this same array is
                        // recorded as CopingItems.
                        var copingItems = context.GetSelectedItems();
                        var result = await context.GetFileSystem()
                            .Copy(
                                copingItems.Select(item => item.Id)
                                    .ToArray(), directoryId, true);
                        if (result.Result == Result.Succeeded)
                        {
                            // The returned copies are added only when the target is the directory
                            // on show, because items copied elsewhere do not belong in this
                            // listing.
                            if (context.GetCurrentDirectory().Id == directoryId)
                            {
                                context.AddItems(result.Data);
                            }

                            context.GetViewService()?
                                .NotifyInfo("复制成功");

                            // The source items, the new copies and the target are all stored
                            // together so Executed handlers can relate each copy to its origin.
                            SetExecutionData(
                                executionId,
                                new CopyToExecutionData
                                {
                                    TargetDirectoryId = directoryId,
                                    CopiedItems = result.Data,
                                    CopingItems = copingItems
                                });
                        }
                        else
                        {
                            context.GetViewService()?
                                .NotifyError("复制失败");
                        }
                    });
            }
            catch (Exception exception)
            {
                Error(exception);

                context.GetViewService()?.NotifyError("复制失败");
            }
        }

        #endregion
    }
}
