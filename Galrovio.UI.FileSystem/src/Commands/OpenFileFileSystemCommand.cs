/*
 * Opens the one selected file by handing it to the file system's Execute, then records that file
 * as OpenFileExecutionData under the execution id. Failures are logged and reported with an error
 * notice.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    internal class OpenFileFileSystemCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.OpenFile.Name();
        }


        protected override bool CanExecute(IFileSystemContext context)
        {
            var selectedItems = context.GetSelectedItems();
            // Enabled only when exactly one item is selected and that item is a FileItem;
            // directories and multiple items disable it.
            return selectedItems is {Length: 1} && selectedItems.FirstOrDefault() is FileItem;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                var selectedItems = context.GetSelectedItems();
                // The first selected item's type is checked again at run time, and a null
                // selection or a non-file does nothing.
                if (selectedItems?.FirstOrDefault() is FileItem file)
                {
                    await context.GetFileSystem().Execute(file);
                    SetExecutionData(executionId,
                        new OpenFileExecutionData
                        {
                            TargetFile = file
                        });
                }
            }
            catch (Exception ex)
            {
                this.Error(ex);
                context.GetViewService()?.NotifyError("打开文件失败");
            }
        }
    }

    public class OpenFileExecutionData : ExecutionData
    {
        public FileItem TargetFile { get; internal set; }
    }
}
