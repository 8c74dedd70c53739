/*
 * Attaches a Window reference to any object. When Window.GetWindow finds no window,
 * PasswordBoxProperty reads this value from the nearest parent UserControl instead.
 */
using System.Windows;

namespace Braletor.Galrovio.UI.DependencyProperties
{
    public class UserControlProperty
    {
        public static DependencyProperty HostingWindowProperty =
            DependencyProperty.RegisterAttached("HostingWindow", typeof (Window), typeof (UserControlProperty));

        public static Window GetHostingWindow(DependencyObject obj)
        {
            // The property's default is null, so this returns null when no window was set.
            return obj.GetValue(HostingWindowProperty) as Window;
        }

        public static void SetHostingWindow(DependencyObject obj, Window window)
        {
            obj.SetValue(HostingWindowProperty, window);
        }
    }
}
