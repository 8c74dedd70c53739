/*
 * Moves the selected items into a directory the user browses to, inside the context's loading
 * wrapper. Execute reads the selection, asks the view service for a target id, then asks the file
 * system for the target's parents and stops when the target is the current directory or any of
 * those parents is a selected item. On a successful move the items leave the current listing, an
 * info notice is shown, and a MoveToExecutionData holding the items and target id is stored under
 * the execution id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    public class MoveToFileSystemCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.MoveTo.Name();
        }


        protected override bool CanExecute(IFileSystemContext context)
        {
            // Only some selection is required, because the target directory is not known until
            // Execute prompts for it.
            return IsAnyItemSelected(context);
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            var selectedItems = context.GetSelectedItems();
            if (selectedItems == null)
            {
                return;
            }

            var directoryId = await context.GetViewService().BrowseDirectory();
            // A null id means the browse dialog gave no directory, so nothing is moved or
            // recorded.
            if (null == directoryId)
            {
                return;
            }


            await context.RunWithLoading(async () =>
            {
                try
                {
                    //判断目录是否符合移动规则
                    var parents = await context.GetFileSystem().GetParent(directoryId, true);
                    // If the parent lookup fails, this block is skipped and the user gets no
                    // notice.
                    if (parents.Result == Braletor.Galrovio.Tools.Basic.Result.succeed)
                    {
                        // Moving into the current directory would change nothing, and a target
                        // whose parent list contains a selected item sits inside that item, so
                        // both cases return silently.
                        if (directoryId == context.GetCurrentDirectory().Id || parents.Data.Select(d => d.Id).Intersect(selectedItems.Select(d => d.Id)).Any())
                        {
                            return;
                        }

                        var result = await context.GetFileSystem().Move(selectedItems.Select(item => item.Id).ToArray(), directoryId, true);
                        if (result.Result == Braletor.Galrovio.Tools.Basic.Result.succeed)
                        {
                            // Items are only removed from the listing here, because the target can
                            // never be the current directory at this point.
                            context.RemoveItems(selectedItems);
                            context.GetViewService()?.NotifyInfo("移动成功");
                            SetExecutionData(executionId,
                                new MoveToExecutionData()
                                {
                                    MovedItems = selectedItems, TargetDirectoryId = directoryId
                                });
                        }
                        else
                        {
                            context.GetViewService()?.NotifyError("移动失败");
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.Error(ex);
                    context.GetViewService()?.NotifyError("移动失败");
                }
            });
        }
    }
}
