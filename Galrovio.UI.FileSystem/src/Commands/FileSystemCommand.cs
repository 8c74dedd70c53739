using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Windows.Input;
using Braletor.Galrovio.Tools.Interfaces;
using Braletor.Galrovio.Tools.Logger;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Events;
using Braletor.Galrovio.UI.FileSystem.Interfaces;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    /// A base implementation for file system commands which 
    /// notifies about their execution state changes.
    /// </summary>
    public abstract class FileSystemCommand
        : LogObject, ICommand, IRaiseCanExecuteChanged
    {
        #region Private Fields

        /// <summary>
        /// The lock and the dictionary are static, so all commands share one execution data store,
        /// keyed by globally unique ids.
        /// </summary>
        private static readonly object Locker = new object();
        /// <summary>
        /// Created lazily on first use by the double-checked lock below.
        /// </summary>
        private static ConcurrentDictionary<string, ExecutionData> _data;
        private IDispatcherService _dispatcherService;

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets the DispatcherService
        /// </summary>
        protected IDispatcherService DispatcherService => _dispatcherService ?? 
            (_dispatcherService = Container.GetService<IDispatcherService>());

        /// <summary>
        /// Gets the active data.
        /// </summary>
        /// <value>The data.</value>
        private ConcurrentDictionary<string, ExecutionData> Data
        {
            get
            {
                // The check is repeated inside the lock so that two threads cannot each create a
                // dictionary.
                if (_data == null)
                {
                    lock (Locker)
                    {
                        if (_data == null)
                        {
                            _data = new ConcurrentDictionary<string, ExecutionData>();
                        }
                    }
                }

                return _data;
            }
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Gets the key which identifies the command.
        /// </summary>
        /// <returns>The key.</returns>
        public abstract string GetCommandKey();

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        protected abstract bool FileSystemCanExecute(object parameter);

        /// <summary>
        /// Executes the specified parameter.
        /// </summary>
        /// <param name="id">执行的唯一标识</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The task.</returns>
        protected abstract Task FileSystemExecute(string id, object parameter);

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command.  
        /// If the command does not require data to be passed, this 
        /// object can be set to null.</param>
        /// <returns><c>true</c> if this command can be executed; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool CanExecute(object parameter)
        {
            try
            {
                // A throwing check disables the command instead of letting the exception escape
                // into WPF.
                return FileSystemCanExecute(parameter);
            }
            catch (Exception exception)
            {
                Error(exception);

                return false;
            }
        }
        #endregion

        #region ICommand Implementation

        /// <summary>
        ///   Occurs when [can execute changed].
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  
        /// If the command does not require data to be passed,
        /// this object can be set to null.</param>
        public virtual async void Execute(object parameter)
        {
            // The method is async void because ICommand.Execute returns void, so every exception
            // must be caught here or it would crash the dispatcher.
            try
            {
                // A fresh id for each run keeps overlapping runs from overwriting each other's
                // data.
                var id = Guid.NewGuid().ToString();
                await FileSystemExecute(id, parameter);
                // Executed fires after the task completes, whether the run succeeded, failed or
                // was cancelled. The data is null when nothing was recorded.
                OnExecuted(id);
            }
            catch (Exception exception)
            {
                Error(exception);
            }
        }

        /// <summary>
        ///   Defines the method that raises CanExecute change.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // Marshalled through the dispatcher because WPF handlers of CanExecuteChanged must run
            // on the UI thread.
            DispatcherService.DispatcherInvoke(() =>
            {
                //raise the can execute changed event safe.
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        ///   Occurs when [executed].
        /// </summary>
        public event EventHandler<FileSystemCommandEventArgs> Executed;

        #endregion

        #region Protected Methods

        /// <summary>
        ///   Called when [executed].
        /// </summary>
        /// <param name="id">带有标记的Id</param>
        protected void OnExecuted(string id)
        {
            // Reading the data removes it, so each run's entry is handed out once and does not
            // accumulate.
            Executed?.Invoke(this, new FileSystemCommandEventArgs(id, GetExecutionData(id)));
        }

        #region ExecutionData

        /// <summary>
        /// Sets the execution data.
        /// </summary>
        /// <param name="id">使用的执行Id</param>
        /// <param name="data">The data.</param>
        protected void SetExecutionData(string id, ExecutionData data)
        {
            // If a run sets data twice, the last value wins.
            Data.AddOrUpdate(id, _ => data, (_, __) => data);
        }

        /// <summary>
        /// Gets the execution data.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>The ExecutionData.</returns>
        private ExecutionData GetExecutionData(string id)
        {
            // Returns null when the command recorded nothing, for example after a cancel or
            // failure.
            return Data.TryRemove(id, out var value) ? value : null;
        }
        #endregion
        #endregion
    }
}
