/*
 * Exposes the WPF element members a view model needs: its DataContext, its Dispatcher for
 * UI-thread work, and its lifecycle events.
 */
using System.Windows;
using System.Windows.Threading;

namespace Braletor.Galrovio.UI.Interfaces
{
    public interface IView
    {
        object DataContext { get; set; }

        Dispatcher Dispatcher { get; }

        event System.EventHandler Initialized;
        event RoutedEventHandler Loaded;
        event RoutedEventHandler Unloaded;
    }
}
