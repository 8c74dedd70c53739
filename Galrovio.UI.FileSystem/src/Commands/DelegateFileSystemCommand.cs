using System;
using System.Windows.Input;
using Braletor.Galrovio.UI.FileSystem.Interfaces;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    /// A delegate command implementation for the file system commands.
    /// </summary>
    /// <seealso cref="ICommand" />
    public class DelegateFileSystemCommand
        : ICommand, IRaiseCanExecuteChanged
    {
        #region Ctor
        
        /// <summary>Initializes a new instance of the <see cref="DelegateFileSystemCommand"/> class.</summary>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        public DelegateFileSystemCommand(Action<IFileSystemContext> execute, Func<IFileSystemContext, bool> canExecute)
        {
            // Either delegate may be null: a null execute does nothing, and a null can-execute
            // allows the command.
            ExecuteDelegate = execute;
            CanExecuteDelegate = canExecute;
        }

        #endregion

        #region Private Properties

        /// <summary>
        ///   Gets the CanExecuteDelegate.
        /// </summary>
        private Func<IFileSystemContext, bool> CanExecuteDelegate { get; }

        /// <summary>
        ///   Gets the ExecuteDelegate.
        /// </summary>
        private Action<IFileSystemContext> ExecuteDelegate { get; }
        #endregion

        #region Public Methods
        /// <summary>
        ///   Defines the method that raises CanExecute change.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // Raised on the calling thread with no dispatcher marshalling, so callers must be on
            // the UI thread.
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region ICommand implementation

        /// <summary>
        /// 当在此命令处于活动状态时引发。
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Defines the method that determines whether the command can 
        /// execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command.  
        /// If the command does not require data to be passed, this 
        /// object can be set to null.</param>
        /// <returns>True if this command can be executed; otherwise, false.</returns>
        public bool CanExecute(object parameter)
        {
            // Any parameter that is not a context, including null, disables the command.
            return parameter is IFileSystemContext context
                ? CanExecuteDelegate?.Invoke(context) ?? true
                : false;
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  
        /// If the command does not require data to be passed, 
        /// this object can be set to null.</param>
        public void Execute(object parameter)
        {
            if (parameter is IFileSystemContext context)
            {
                // The parameter is silently ignored unless it is a context.
                this.ExecuteDelegate?.Invoke(context);
            }
        }

        #endregion
    }
}
