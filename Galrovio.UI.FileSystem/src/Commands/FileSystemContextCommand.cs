using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    ///   An abstract FileSystem command which uses the context object to notify about state changes.
    /// </summary>
    public abstract class FileSystemContextCommand
        : FileSystemCommand
    {
        #region Protected Methods

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        protected abstract bool CanExecute(IFileSystemContext context);

        /// <summary>
        /// Executes the specified context.
        /// </summary>
        /// <param name="executionId">执行的唯一标识</param>
        /// <param name="context">The context.</param>
        /// <returns>The task.</returns>
        protected abstract Task Execute(string executionId, IFileSystemContext context);

        /// <summary>
        ///   Determines whether this instance can execute.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        protected override bool FileSystemCanExecute(object parameter)
        {
            try
            {
                var context = parameter as IFileSystemContext;
                // A non-context parameter, including null, enables the command here, unlike the
                // delegate command, which disables it.
                return context != null ? CanExecute(context) : true;
            }
            catch (Exception exception)
            {
                Error(exception);


                return false;
            }
        }
        /// <summary>
        ///   Executes the specified parameter.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The task.</returns>
        protected override Task FileSystemExecute(string id, object parameter)
        {
            try
            {
                var context = parameter as IFileSystemContext;
                // A non-context parameter runs nothing and completes at once.
                return context != null ? Execute(id, context) : Task.FromResult(false);
            }
            catch (Exception exception)
            {
                Error(exception);


                return Task.FromResult(false);
            }
        }
        /// <summary>
        ///   Determines whether any item is selected.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if selected, <c>false</c> otherwize .</returns>
        protected bool IsAnyItemSelected(IFileSystemContext context)
        {
            var items = context.GetSelectedItems();
            // Both null and an empty selection count as nothing selected.
            return items != null && items.Any();
        }

        #endregion
    }
}
