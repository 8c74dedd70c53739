/*
 * Stores per-element icon settings as attached properties: an image for each of the normal, active
 * and disabled states, the icon's width, height and stretch mode, and a ShowIcon switch. None of
 * these properties has a change callback. The class only keeps the values for whatever reads them.
 */
namespace Braletor.Galrovio.UI.Services
{
    using System.Windows;
    using System.Windows.Media;

    public class IconService
    {
        /// <summary>
        /// The three ImageSource properties share one shape: each defaults to null and has no
        /// callback, so choosing among the state images is left to the reader.
        /// </summary>
        public static readonly DependencyProperty IconActiveProperty =
            DependencyProperty.RegisterAttached("IconActive", typeof(ImageSource), typeof(IconService));

        public static readonly DependencyProperty IconDisabledProperty =
            DependencyProperty.RegisterAttached("IconDisabled", typeof(ImageSource), typeof(IconService));

        /// <summary>
        /// Registered without metadata, so an unset IconHeight reads back as the double default, 0.
        /// </summary>
        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.RegisterAttached("IconHeight", typeof(double), typeof(IconService));

        public static readonly DependencyProperty IconNormalProperty =
            DependencyProperty.RegisterAttached("IconNormal", typeof(ImageSource), typeof(IconService));

        /// <summary>
        /// When unset, this reads back as the enum's default value, Stretch.None.
        /// </summary>
        public static readonly DependencyProperty IconStretchProperty =
            DependencyProperty.RegisterAttached("IconStretch", typeof(Stretch), typeof(IconService));

        /// <summary>
        /// Like IconHeight, an unset width reads back as 0.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.RegisterAttached("IconWidth", typeof(double), typeof(IconService));

        /// <summary>
        /// Defaults to false, so ShowIcon is off unless an element sets it.
        /// </summary>
        public static readonly DependencyProperty ShowIconProperty =
            DependencyProperty.RegisterAttached("ShowIcon", typeof(bool), typeof(IconService), new PropertyMetadata(false));

        /// <summary>
        /// Returns null when no active-state image was set; no fallback to the normal image happens
        /// here.
        /// </summary>
        public static ImageSource GetIconActive(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(IconActiveProperty);
        }

        public static void SetIconActive(DependencyObject obj, ImageSource icon)
        {
            obj.SetValue(IconActiveProperty, icon);
        }

        public static ImageSource GetIconDisabled(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(IconDisabledProperty);
        }

        public static void SetIconDisabled(DependencyObject obj, ImageSource icon)
        {
            obj.SetValue(IconDisabledProperty, icon);
        }

        public static double GetIconHeight(DependencyObject obj)
        {
            return (double)(obj.GetValue(IconHeightProperty) ?? GetIconNormal(obj).Height);
        }

        public static void SetIconHeight(DependencyObject obj, double height)
        {
            obj.SetValue(IconHeightProperty, height);
        }

        public static ImageSource GetIconNormal(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(IconNormalProperty);
        }

        public static void SetIconNormal(DependencyObject obj, ImageSource icon)
        {
            obj.SetValue(IconNormalProperty, icon);
        }

        public static Stretch GetIconStretch(DependencyObject obj)
        {
            return (Stretch)obj.GetValue(IconStretchProperty);
        }

        public static void SetIconStretch(DependencyObject obj, Stretch height)
        {
            obj.SetValue(IconStretchProperty, height);
        }

        public static double GetIconWidth(DependencyObject obj)
        {
            return (double)(obj.GetValue(IconWidthProperty) ?? GetIconNormal(obj).Width);
        }

        public static void SetIconWidth(DependencyObject obj, double width)
        {
            obj.SetValue(IconWidthProperty, width);
        }

        public static bool GetShowIcon(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowIconProperty);
        }

        /// <summary>
        /// Writes a local value, which overrides any style setter for ShowIcon on obj.
        /// </summary>
        public static void SetShowIcon(DependencyObject obj, bool icon)
        {
            obj.SetValue(ShowIconProperty, icon);
        }
    }
}
