/*
 * Renames the single selected item through an input prompt from the view service. Files are edited
 * without their extension, which is appended back to the entered name before the file system's
 * Rename is called, while directories are edited by their full name. On success the context
 * updates the item's Name, an info notice is shown, and the old and new names are recorded.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    internal class RenameFileSystemCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.Rename.Name();
        }


        protected override bool CanExecute(IFileSystemContext context)
        {
            var selectedItems = context.GetSelectedItems();
            // Exactly one non-null item must be selected; files and directories both qualify.
            return selectedItems is {Length: 1} && selectedItems.FirstOrDefault() != null;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                var item = context.GetSelectedItems().FirstOrDefault();
                if (null == item)
                {
                    return;
                }

                string extension;
                string oldName;
                // The prompt shows a file's NameWithoutExtension, so the extension survives the
                // rename.
                if (item is FileItem file)
                {
                    extension = file.Extension;
                    oldName = file.NameWithoutExtension;
                }
                else
                {
                    extension = "";
                    oldName = item.Name;
                }

                var input = await context.GetViewService().PromptForInput(new RenameInputEntity
                {
                    Name = oldName
                });
                // Blank input or an unchanged name ends the rename quietly. For example, a file
                // with NameWithoutExtension "notes" and Extension ".txt" becomes "plan.txt" when
                // the user types "plan".
                if (!string.IsNullOrWhiteSpace(input.Name) && input.Name != oldName)
                {
                    var newName = input.Name + extension;
                    var result = await context.GetFileSystem().Rename(item, newName);
                    if (result.Result == Braletor.Galrovio.Tools.Basic.Result.succeed)
                    {
                        // The listing's Name changes only after the file system reports success,
                        // and it receives the full new name with the extension.
                        context.UpdateItem(item, nameof(FileSystemItem.Name), newName);
                        context.GetViewService()?.NotifyInfo("重命名成功");
                        SetExecutionData(executionId,
                            new RenameExecutionData
                            {
                                TargetItem = item,
                                NewName = newName,
                                OldName = oldName
                            });
                    }
                }
            }
            catch (Exception ex)
            {
                this.Error(ex);
                context.GetViewService()?.NotifyError("重命名失败");
            }
        }
    }

    /// <summary>
    /// For files, OldName lacks the extension while NewName includes it.
    /// </summary>
    public class RenameExecutionData : ExecutionData
    {
        public string NewName { get; internal set; }
        public string OldName { get; internal set; }
        public FileSystemItem TargetItem { get; internal set; }
    }
}
