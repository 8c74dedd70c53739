/*
 * Uploads a local folder that the user picks into the current directory. Once a non-blank path is
 * chosen, a thread-pool task marks the current directory as the uploading target on the context.
 * It then passes the directory, the path and the pattern "*.rfa" to the file system's Store, and
 * records the target and the path.
 */
using System;
using System.Threading.Tasks;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    internal class UploadDirectoryFileSystemCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.UploadDirectory.Name();
        }


        protected override bool CanExecute(IFileSystemContext context)
        {
            return true;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            var path = await context.GetViewService().SelectLocalDirectory();
            // A null or blank path means no folder was chosen, so nothing is uploaded.
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }
            await Task.Run(() =>
            {
                var directory = context.GetCurrentDirectory();
                // The uploading directory is set before Store is called.
                context.SetUploadingDirectory(directory);
                context.GetFileSystem().Store(directory, path, "*.rfa");
                SetExecutionData(executionId,
                    new UploadDirectoryExecutionData
                    {
                        TargetDirectory = directory,
                        LocalDirectoryPath = path,
                    });
            });
        }
    }

    public class UploadDirectoryExecutionData : ExecutionData
    {
        public string LocalDirectoryPath { get; internal set; }
        public DirectoryItem TargetDirectory { get; internal set; }
    }
}
