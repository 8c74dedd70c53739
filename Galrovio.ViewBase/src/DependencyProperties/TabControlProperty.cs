/*
 * Stores a Visibility value named ShowSearch on any DependencyObject through a static get and set
 * pair that share one property key. An object where it was never set reads Visible.
 */
using System.Windows;

namespace Braletor.Galrovio.UI.DependencyProperties
{
    public static class TabControlProperty
    {
        public static Visibility GetShowSearch(DependencyObject obj)
        {
            return ((Visibility) obj.GetValue(ShowSearchProperty));
        }

        public static void SetShowSearch(DependencyObject obj, Visibility value)
        {
            obj.SetValue(ShowSearchProperty, value);
        }

        public static DependencyProperty ShowSearchProperty =
            DependencyProperty.Register("ShowSearch", typeof (Visibility), typeof (TabControlProperty));
    }
}
