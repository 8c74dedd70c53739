using System;
using System.Threading.Tasks;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    ///   复制操作
    /// </summary>
    public class CopyFileSystemCommand : FileSystemContextCommand
    {
        #region Protected Methods

        /// <summary>
        /// Gets the key which identifies the command.
        /// </summary>
        /// <returns>The key.</returns>
        public override string GetCommandKey()
        {
            return PredefinedCommands.Copy.Name();
        }

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        protected override bool CanExecute(IFileSystemContext context)
        {
            // Copy is offered only when the selection is non-null and holds at least one item.
            return IsAnyItemSelected(context);
        }

        /// <summary>
        /// Executes the specified context.
        /// </summary>
        /// <param name="executionId">执行的唯一标识</param>
        /// <param name="context">The context.</param>
        /// <returns>The task.</returns>
        protected override Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                // Only the selection is stored in the context here; no file is copied until a
                // later paste.
                context.SetCopyItems(context.GetSelectedItems());
                Debug($@"Copied : {context.GetCopyItems()?.Length}");

                // The data is keyed by the execution id so the base class can hand it to Executed
                // handlers after this task finishes.
                SetExecutionData(
                    executionId, 
                    new CopyExecutionData
                    {
                        CopiedItems = context.GetCopyItems()
                    });

                // Returns a completed task because this work is synchronous.
                return Task.FromResult(true);
            }
            catch (Exception exception)
            {
                Error(exception);

                // The view service may be null, so the error notice is skipped silently when it is
                // absent.
                context.GetViewService()?.NotifyError("复制失败");

                // A failure still completes the task normally, so the base class raises Executed
                // with no execution data.
                return Task.FromResult(false);
            }
        }

        #endregion
    }
}
