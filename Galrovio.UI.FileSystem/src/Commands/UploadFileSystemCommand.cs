/*
 * Uploads local files the user chooses into the current directory. It marks that directory as the
 * uploading target, passes the paths to the file system's Store, and records the paths together
 * with the directory.
 */
using System;
using System.Threading.Tasks;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    internal class UploadFileSystemCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.UploadFile.Name();
        }


        protected override bool CanExecute(IFileSystemContext context)
        {
            return true;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            var paths = await context.GetViewService().SelectLocalFiles();
            // Only null cancels; an empty array still goes on to Store and is recorded.
            if (paths == null)
            {
                return;
            }

            var directory = context.GetCurrentDirectory();
            // Set before Store is called, on the calling thread rather than inside Task.Run as in
            // the folder upload.
            context.SetUploadingDirectory(directory);
            context.GetFileSystem().Store(directory, paths); 
            SetExecutionData(executionId,
                new UploadFileExecutionData
                {
                    FilePaths = paths,
                    TargetDirectory = directory,
                });
        }
    }

    public class UploadFileExecutionData : ExecutionData
    {
        public string[] FilePaths { get; internal set; }
        public DirectoryItem TargetDirectory { get; internal set; }
    }
}
