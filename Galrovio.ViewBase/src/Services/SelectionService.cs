/*
 * Defines an IsSelected attached flag, default false, with no change callback. It only stores a
 * value that styles, triggers or other code can read and bind to.
 */
using System.Windows;

namespace Braletor.Galrovio.UI.Services
{
    public static class SelectionService
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.RegisterAttached("IsSelected", typeof(bool), typeof(SelectionService), new PropertyMetadata(false));

        public static bool GetIsSelected(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsSelectedProperty);
        }

        public static void SetIsSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(IsSelectedProperty, value);
        }
    }
}
