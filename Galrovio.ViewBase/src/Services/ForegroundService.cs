/*
 * Pushes a brush down onto descendant TextBlocks. Setting the Foreground attached property on an
 * element copies the brush into the Foreground of every TextBlock found beneath it whose
 * SetForeground flag is true. SetForeground works as an opt-out: when it changes on an element,
 * the new value is copied onto all TextBlocks under that element. The three state brushes (normal,
 * active, disabled) are only stored and have no callback.
 */
namespace Braletor.Galrovio.UI.Services
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using MahApps.Metro.Specialized.Controls;

    /// <summary>
    /// 前景颜色属性
    /// </summary>
    public static class ForegroundService
    {
        /// <summary>
        /// Defaults to Transparent. The change callback casts the owner to FrameworkElement without
        /// a check, so only FrameworkElements may carry this property. It applies the brush once
        /// immediately and again when the element raises Loaded, so TextBlocks that are found only
        /// after loading are also covered.
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty =
            DependencyProperty.RegisterAttached(
                "Foreground",
                typeof(Brush),
                typeof(ForegroundService),
                new PropertyMetadata(Brushes.Transparent, (o, e) =>
                {
                    ((FrameworkElement)o).Loaded += (f, a) =>
                    {
                        // Uses the e.NewValue captured from the change that added this handler,
                        // not the property's current value.
                        SetChildrenForeground(o, (Brush)e.NewValue);
                        return;
                    };

                    SetChildrenForeground(o, (Brush)e.NewValue);
                }));

        /// <summary>
        /// Defaults to true, so every TextBlock takes the brush unless it or an ancestor opts out.
        /// Changing the value copies it onto each descendant TextBlock. For example, setting false
        /// on a panel sets false on that panel's TextBlocks, and a later Foreground change on an
        /// outer element then skips them. This property does not reapply or restore any brush
        /// itself.
        /// </summary>
        public static readonly DependencyProperty SetForegroundProperty =
            DependencyProperty.RegisterAttached(
                "SetForeground",
                typeof(bool),
                typeof(ForegroundService),
                new PropertyMetadata(true, (o, e) =>
                {
                    o.FindChildren<TextBlock>(true).ToList().ForEach(t =>
                    {
                        ForegroundService.SetSetForeground(t, (bool)e.NewValue);
                        return;
                    });
                }));

        public static readonly DependencyProperty ForegroundActiveProperty =
            DependencyProperty.RegisterAttached("ForegroundActive", typeof(Brush), typeof(ForegroundService));

        public static readonly DependencyProperty ForegroundDisabledProperty =
            DependencyProperty.RegisterAttached("ForegroundDisabled", typeof(Brush), typeof(ForegroundService));

        public static readonly DependencyProperty ForegroundNormalProperty =
            DependencyProperty.RegisterAttached("ForegroundNormal", typeof(Brush), typeof(ForegroundService));

        private static void SetChildrenForeground(DependencyObject obj, Brush brush)
        {
            // Assigns a local Foreground value, which outranks style and inherited values on each
            // matched TextBlock.
            obj.FindChildren<TextBlock>(true).Where(s => GetSetForeground(s)).ToList().ForEach(t =>
            {
                t.Foreground = brush;
                return;
            });
        }

        public static Brush GetForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ForegroundProperty);
        }

        public static void SetForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ForegroundProperty, value);
        }

        public static Brush GetForegroundActive(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ForegroundActiveProperty);
        }

        public static void SetForegroundActive(DependencyObject obj, Brush value)
        {
            obj.SetValue(ForegroundActiveProperty, value);
        }

        public static Brush GetForegroundDisabled(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ForegroundDisabledProperty);
        }

        public static void SetForegroundDisabled(DependencyObject obj, Brush value)
        {
            obj.SetValue(ForegroundDisabledProperty, value);
        }

        public static Brush GetForegroundNormal(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ForegroundNormalProperty);
        }

        public static void SetForegroundNormal(DependencyObject obj, Brush value)
        {
            obj.SetValue(ForegroundNormalProperty, value);
        }

        public static bool GetSetForeground(DependencyObject obj)
        {
            return (bool)obj.GetValue(SetForegroundProperty);
        }

        public static void SetSetForeground(DependencyObject obj, bool value)
        {
            obj.SetValue(SetForegroundProperty, value);
        }
    }
}
