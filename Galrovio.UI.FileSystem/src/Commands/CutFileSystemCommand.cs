using System;
using System.Threading.Tasks;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    ///  剪切操作
    /// </summary>
    public class CutFileSystemCommand : FileSystemContextCommand
    {
        #region Protected Methods

        /// <summary>
        /// Gets the key which identifies the command.
        /// </summary>
        /// <returns>The key.</returns>
        public override string GetCommandKey()
        {
            return PredefinedCommands.Cut.Name();
        }

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        protected override bool CanExecute(IFileSystemContext context)
        {
            // Cut is offered only when at least one item is selected.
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
                // This only marks items for a later move; nothing is removed from the listing
                // here.
                context.SetCutItems(context.GetSelectedItems());
                Debug($@"Cut : {context.GetCutItems()?.Length}");

                SetExecutionData(
                    executionId,
                    new CutExecutionData
                    {
                        CutItems = context.GetCutItems()
                    });

                // Returns a completed task because this work is synchronous.
                return Task.FromResult(true);
            }
            catch (Exception exception)
            {
                Error(exception);

                context.GetViewService()?.NotifyError("剪切失败");

                return Task.FromResult(false);
            }
        }

        #endregion
    }
}
