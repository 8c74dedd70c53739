/*
 * Creates a new folder with a fixed default name inside the directory on show, running in the
 * context's loading wrapper. On success the returned directory item is inserted at the head of the
 * listing, and a MakeDirectoryExecutionData records the name and parent id for the base command's
 * Executed event. On a failed result or an exception it shows an error notice and stores nothing.
 */
using System;
using System.Threading.Tasks;
using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    ///   新建文件夹
    /// </summary>
    public class MakeDirectoryFileSystemCommand
        : FileSystemContextCommand
    {
        #region Protected Methods

        /// <summary>
        /// Gets the key which identifies the command.
        /// </summary>
        /// <returns>The key.</returns>
        public override string GetCommandKey()
        {
            return PredefinedCommands.MakeDirectory.Name();
        }

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        protected override bool CanExecute(IFileSystemContext context)
        {
            // Always allowed, with or without a selection.
            return true;
        }

        /// <summary>
        /// Executes the specified context.
        /// </summary>
        /// <param name="executionId">执行的唯一标识</param>
        /// <param name="context">The context.</param>
        /// <returns>The task.</returns>
        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            await context.RunWithLoading(
                async () =>
                {
                    try
                    {
                        // The name is fixed, and this same string is recorded in the execution
                        // data rather than a name read back from the result.
                        var directoryName = "新建文件夹";
                        // The parent is read once, so the created folder and the recorded
                        // ParentDirectoryId refer to the same directory.
                        var parentDirectory = context.GetCurrentDirectory();
                        var makeDirectoryResult = await context.GetFileSystem().MakeDirectory(parentDirectory, directoryName);
                        if (makeDirectoryResult.Result == Result.Succeeded)
                        {
                            // Index 0 puts the new folder first in the listing instead of
                            // appending it.
                            context.InsertItems(new FileSystemItem[] { makeDirectoryResult.Data }, 0);
                            SetExecutionData(
                                executionId, 
                                new MakeDirectoryExecutionData
                                {
                                    Result = ExecutionResult.Success,
                                    DirectoryName = directoryName,
                                    ParentDirectoryId = parentDirectory.Id
                                });
                        }
                        else
                        {
                            context.GetViewService()?
                                .NotifyError("新建文件夹失败");
                        }
                    }
                    catch (Exception exception)
                    {
                        Error(exception);

                        context.GetViewService()?.NotifyError("新建文件夹失败");
                    }
                });
        }

        #endregion
    }
}
