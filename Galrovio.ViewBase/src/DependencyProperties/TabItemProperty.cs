/*
 * Stores two image sources on any DependencyObject, TabIcon and TabIconHover, as attached
 * properties with a static get and set pair for each. Neither registration gives metadata, so each
 * reads null until it is set.
 */
using System.Windows;
using ImageSource = System.Windows.Media.ImageSource;

namespace Braletor.Galrovio.UI.DependencyProperties
{
    public class TabItemProperty
    {
        /// <summary>
        /// XAML sets this as TabItemProperty.TabIcon and reaches it through the GetTabIcon and
        /// SetTabIcon methods below, so those names must match the registered name.
        /// </summary>
        public static DependencyProperty TabIconProperty =
            DependencyProperty.RegisterAttached("TabIcon", typeof (ImageSource), typeof (TabItemProperty));

        /// <summary>
        /// This is a separate key from TabIcon, so setting one leaves the other unchanged.
        /// </summary>
        public static DependencyProperty TabIconHoverProperty =
            DependencyProperty.RegisterAttached("TabIconHover", typeof (ImageSource), typeof (TabItemProperty));
        
        public static ImageSource GetTabIcon(DependencyObject obj)
        {
            return (ImageSource) obj.GetValue(TabIconProperty);
        }

        public static void SetTabIcon(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(TabIconProperty, value);
        }

        public static ImageSource GetTabIconHover(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(TabIconHoverProperty);
        }

        public static void SetTabIconHover(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(TabIconHoverProperty, value);
        }
    }
}
