/*
 * Opens a directory, either one fixed at construction or the single directory in the current
 * selection. Execute picks the target and awaits ChangeDirectory on the context. It then records
 * the target and the number of items the context lists afterwards. Errors are logged and shown as
 * an error notice instead of propagating.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    internal class OpenDirectoryFileSystemCommand : FileSystemContextCommand
    {
        public OpenDirectoryFileSystemCommand()
        {
        }

        public OpenDirectoryFileSystemCommand(DirectoryItem directory)
        {
            this.TargetDirectory = directory;
        }

        /// <summary>
        /// Set only by the second constructor; when null, the target comes from the selection at
        /// each call.
        /// </summary>
        private DirectoryItem TargetDirectory { get; }


        public override string GetCommandKey()
        {
            return PredefinedCommands.OpenDirectory.Name();
        }


        protected override bool CanExecute(IFileSystemContext context)
        {
            if (this.TargetDirectory == null)
            {
                var selectedItems = context.GetSelectedItems();
                // With no preset target, exactly one item must be selected and it must be a
                // directory, so a multi-item or file selection disables the command.
                return selectedItems is {Length: 1} && selectedItems.First() is DirectoryItem;
            }
            return true;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                var target = this.TargetDirectory;
                if (target == null)
                {
                    var selectedItems = context.GetSelectedItems();
                    // The selection is read again at run time; if it no longer fits, target stays
                    // null and nothing happens.
                    if (selectedItems is {Length: 1})
                    {
                        if (selectedItems.First() is DirectoryItem directory)
                        {
                            target = directory;
                        }
                    }
                }

                if (target != null)
                {
                    await context.ChangeDirectory(target);
                    // ResultCount is read after the awaited ChangeDirectory, so it counts the new
                    // directory's listing.
                    SetExecutionData(executionId,
                        new OpenDirectoryExecutionData
                        {
                            TargetDirectory = target, ResultCount = context.GetItems().Length
                        });
                }
            }
            catch (Exception ex)
            {
                this.Error(ex);
                context.GetViewService()?.NotifyError("打开文件夹失败");
            }
        }
    }


    /// <summary>
    /// Result of an open-directory run; the internal setters mean only this assembly fills it.
    /// </summary>
    public class OpenDirectoryExecutionData : ExecutionData
    {
        public DirectoryItem TargetDirectory { get; internal set; }
        public int ResultCount { get; internal set; }
    }
}
