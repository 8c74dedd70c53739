/*
 * Runs an action on a dispatcher's thread: directly when the caller already has access, otherwise
 * synchronously through Invoke at the given priority.
 */
using System;
using System.Windows.Threading;

namespace Braletor.Galrovio.UI.Extensions
{
    public static class DispatcherExtensions
    {
        public static void TryInvoke(this Dispatcher dispatcher, DispatcherPriority priority, Action action)
        {
            // On the owning thread the action runs at once and the priority is ignored; a null
            // action is skipped here.
            if (dispatcher.CheckAccess())
            {
                action?.Invoke();
                return;
            }

            dispatcher.Invoke(priority, action);
        }

        public static void TryInvoke<T>(this Dispatcher dispatcher, DispatcherPriority priority, Action<T> action, T data)
        {
            if (dispatcher.CheckAccess())
            {
                action?.Invoke(data);
                return;
            }

            dispatcher.Invoke(priority, action, data);
        }
    }
}
