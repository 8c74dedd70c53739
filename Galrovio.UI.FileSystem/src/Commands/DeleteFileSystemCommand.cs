/*
 * Deletes the selected items after the user confirms in a message dialog, then removes them from
 * the visible listing. The dialog text differs when any selected item is a DirectoryItem, so that
 * case warns that the folder's contents go too. The delete call runs inside the context's loading
 * wrapper with its own try/catch, so errors there are logged and shown as a failure notice. Only a
 * successful delete stores a DeleteExecutionData for the base command's Executed event.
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
    ///   删除操作
    /// </summary>
    public class DeleteFileSystemCommand : FileSystemContextCommand
    {
        #region Protected Methods

        /// <summary>
        /// Gets the key which identifies the command.
        /// </summary>
        /// <returns>The key.</returns>
        public override string GetCommandKey()
        {
            return PredefinedCommands.Delete.Name();
        }

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        protected override bool CanExecute(IFileSystemContext context)
        {
            return IsAnyItemSelected(context);
        }

        /// <summary>
        /// Executes the specified context.
        /// </summary>
        /// <param name="executionId">执行的唯一标识</param>
        /// <param name="context">The context.</param>
        /// <returns>The task.</returns>
        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            var selected = context.GetSelectedItems();
            // A null selection ends the command silently, before any dialog is shown.
            if (selected == null)
            {
                return;
            }
            var result = await context.GetViewService().ShowMessageDialog(new MessageDialogData("删除",selected.Any(item => item is DirectoryItem) ? "确定删除文件夹及文件夹里面的内容吗？" : "确定要删除所选内容吗？"));
            // A false dialog result means the user declined, so nothing is deleted and no
            // execution data is stored.
            if (!result)
            {
                return;
            }
            await context.RunWithLoading(
                async () =>
                {
                    try
                    {
                        var r = await context.GetFileSystem()
                            .Delete(selected.Select(item => item.Id)
                            .ToArray());
                        if (r.Result == Result.Succeeded)
                        {
                            // The local listing changes only after the file system reports
                            // success, so a failed delete leaves every item visible.
                            context.RemoveItems(selected);
                            context.GetViewService()?
                                .NotifyInfo("删除成功");

                            // The recorded items are the selection captured before the dialog, not
                            // a fresh read.
                            SetExecutionData(
                                executionId, 
                                new DeleteExecutionData
                                {
                                    DeletedItems = selected
                                });
                        }
                        else
                        {
                            context.GetViewService()?
                                .NotifyError("删除失败");
                        }
                    }
                    catch (Exception exception)
                    {
                        Error(exception);

                        context.GetViewService()?.NotifyError("删除失败");
                    }
                });
        }
        #endregion
    }
}
