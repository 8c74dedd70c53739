/*
 * Reloads the listing by calling RefreshFileSystem with false, where the search command passes
 * true. It then records the directory that is current afterwards. The command is always enabled;
 * failures are logged and shown as an error notice.
 */
using System;
using System.Threading.Tasks;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    internal class RefreshFileSystemCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.Refresh.Name();
        }


        protected override bool CanExecute(IFileSystemContext context)
        {
            return true;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                await context.RefreshFileSystem(false);
                // The directory is read only after the awaited refresh completes.
                SetExecutionData(executionId,
                    new RefreshExecutionData
                    {
                        TargetDirectory = context.GetCurrentDirectory()
                    });
            }
            catch (Exception ex)
            {
                this.Error(ex);
                context.GetViewService()?.NotifyError("刷新失败");
            }
        }
    }

    public class RefreshExecutionData : ExecutionData
    {
        public DirectoryItem TargetDirectory { get; internal set; }
    }
}
