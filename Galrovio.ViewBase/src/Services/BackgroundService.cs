/*
 * Declares three attached Brush properties that let any element carry separate backgrounds for its
 * normal, active and disabled states. The class only stores these values through the standard
 * Get/Set accessor pairs. Nothing here reacts to a change, so whatever reads the properties
 * decides which brush to show.
 */
namespace Braletor.Galrovio.UI.Services
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// 背景颜色属性
    /// </summary>
    public class BackgroundService
    {
        /// <summary>
        /// Registered without metadata, so an element that never sets it reads back null rather
        /// than a default brush.
        /// </summary>
        public static readonly DependencyProperty BackgroundNormalProperty =
            DependencyProperty.RegisterAttached("BackgroundNormal", typeof(Brush), typeof(BackgroundService));

        /// <summary>
        /// Same shape as the normal-state property: no default value and no change callback.
        /// </summary>
        public static readonly DependencyProperty BackgroundActiveProperty =
            DependencyProperty.RegisterAttached("BackgroundActive", typeof(Brush), typeof(BackgroundService));

        public static readonly DependencyProperty BackgroundDisabledProperty =
            DependencyProperty.RegisterAttached("BackgroundDisabled", typeof(Brush), typeof(BackgroundService));

        /// <summary>取得某一对象激活状态的背景。</summary>
        /// <param name="obj">要取得BackgroundActive属性的对象。</param>
        /// <returns>BackgroundActive属性值。</returns>
        public static Brush GetBackgroundActive(DependencyObject obj)
        {
            // The cast is unchecked, and a null obj throws before any lookup happens.
            return (Brush)obj.GetValue(BackgroundActiveProperty);
        }

        /// <summary>设置某一对象激活状态的背景。</summary>
        /// <param name="obj">要设置BackgroundActive属性的对象。</param>
        /// <param name="value">要设置为的新属性值。</param>
        public static void SetBackgroundActive(DependencyObject obj, Brush value)
        {
            // Stores the brush as a local value on obj, which outranks style setters for this
            // property.
            obj.SetValue(BackgroundActiveProperty, value);
        }

        /// <summary>取得某一对象禁用状态的背景。</summary>
        /// <param name="obj">要取得BackgroundDisabled属性的对象。</param>
        /// <returns>BackgroundDisabled属性值。</returns>
        public static Brush GetBackgroundDisabled(DependencyObject obj)
        {
            return (Brush)obj.GetValue(BackgroundDisabledProperty);
        }

        /// <summary>设置某一对象禁用状态的背景。</summary>
        /// <param name="obj">要设置BackgroundDisabled属性的对象。</param>
        /// <param name="value">要设置为的新属性值。</param>
        public static void SetBackgroundDisabled(DependencyObject obj, Brush value)
        {
            obj.SetValue(BackgroundDisabledProperty, value);
        }

        /// <summary>取得某一对象普通状态的背景。</summary>
        /// <param name="obj">要取得BackgroundNormal属性的对象。</param>
        /// <returns>BackgroundNormal属性值。</returns>
        public static Brush GetBackgroundNormal(DependencyObject obj)
        {
            // Returns null when no normal-state brush was ever set on obj.
            return (Brush)obj.GetValue(BackgroundNormalProperty);
        }

        /// <summary>设置某一对象普通状态的背景。</summary>
        /// <param name="obj">要设置BackgroundNormal属性的对象。</param>
        /// <param name="value">要设置为的新属性值。</param>
        public static void SetBackgroundNormal(DependencyObject obj, Brush value)
        {
            obj.SetValue(BackgroundNormalProperty, value);
        }
    }
}
