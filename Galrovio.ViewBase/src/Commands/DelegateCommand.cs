/*
 * Wraps caller-supplied delegates as a WPF ICommand. CanExecute, Execute and
 * RaiseCanExecuteChanged each catch exceptions and pass them to the inherited Error logger, so
 * nothing propagates to the binding or the caller.
 */
using System;
using System.Windows.Input;
using Braletor.Galrovio.Tools.Logger;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.Commands
{
    public class DelegateCommand : LogObject, ICommand, IRaiseCanExecuteChanged
    {
        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            DelegateExecute = execute;
            DelegateCanExecute = canExecute;
        }

        protected Func<object, bool> DelegateCanExecute { get; }

        protected Action<object> DelegateExecute { get; }

        public virtual bool CanExecute(object parameter)
        {
            try
            {
                // A null canExecute delegate leaves the command always enabled.
                return DelegateCanExecute?.Invoke(parameter) ?? true;
            }
            catch (Exception ex)
            {
                Error(ex);
                // A predicate that throws disables the command instead of propagating.
                return false;
            }
        }

        public event EventHandler CanExecuteChanged;

        public virtual void Execute(object parameter)
        {
            try
            {
                DelegateExecute?.Invoke(parameter);
            }
            catch (Exception ex)
            {
                // Exceptions from the action are logged and swallowed, so Execute returns normally
                // either way.
                Error(ex);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            try
            {
                // Subscribers re-query CanExecute. If one handler throws, later handlers are
                // skipped and the exception is logged.
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }
    }
}
