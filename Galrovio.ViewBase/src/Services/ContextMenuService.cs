/*
 * Offers two attached boolean flags for context menus. IsMonitoring hooks or unhooks a fixed set
 * of handlers on a ContextMenu whenever its value changes. IsOpening is a plain stored flag that
 * defaults to false. The handlers are static and shared by every monitored menu, so sender is what
 * identifies the menu that raised an event.
 */
using System.Windows;
using System.Windows.Controls;

namespace Braletor.Galrovio.UI.Services
{
    internal class ContextMenuService
    {
        public static readonly DependencyProperty IsOpeningProperty =
            DependencyProperty.RegisterAttached("IsOpening", typeof(bool), typeof(ContextMenuService), new PropertyMetadata(false));

        /// <summary>
        /// The callback runs only when the value actually changes. True adds the opening, closed
        /// and opened handlers, false removes them, and any object that is not a ContextMenu is
        /// ignored.
        /// </summary>
        public static readonly DependencyProperty IsMonitoringProperty =
            DependencyProperty.RegisterAttached(
                "IsMonitoring",
                typeof(bool),
                typeof(ContextMenuService),
                new PropertyMetadata(false, (o, e) =>
                {
                    if (o is ContextMenu && (bool)e.NewValue)
                    {
                        (o as ContextMenu).ContextMenuOpening += Menu_ContextMenuOpening;
                        (o as ContextMenu).Closed += Menu_Closed;
                        (o as ContextMenu).Opened += Menu_Opened;
                    }
                    else if (o is ContextMenu)
                    {
                        (o as ContextMenu).ContextMenuOpening -= Menu_ContextMenuOpening;
                        (o as ContextMenu).Closed -= Menu_Closed;
                        (o as ContextMenu).Opened -= Menu_Opened;
                    }
                })
            );

        public static bool GetIsMonitoring(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMonitoringProperty);
        }

        public static void SetIsMonitoring(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMonitoringProperty, value);
        }

        /// <summary>
        /// Returns false for any object on which IsOpening was never set.
        /// </summary>
        public static bool GetIsOpening(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsOpeningProperty);
        }

        public static void SetIsOpening(DependencyObject obj, bool value)
        {
            obj.SetValue(IsOpeningProperty, value);
        }

        /// <summary>
        /// Subscribed only while the menu's IsMonitoring value is true.
        /// </summary>
        private static void Menu_Closed(object sender, RoutedEventArgs e)
        {
        }

        private static void Menu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
        }

        private static void Menu_Opened(object sender, RoutedEventArgs e)
        {
        }
    }
}
