/*
 * A ToggleButton subclass that adds four brush properties and one double, with no behavior of its
 * own; the values matter only to a style or template that reads them. Each CLR property is a thin
 * wrapper over GetValue and SetValue, so bindings, styles and animations act on the registered
 * dependency property rather than on the wrapper.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Braletor.Galrovio.UI.Controls
{
    /// <summary>
    /// 自定义开关样式控件
    /// </summary>
    public class ToggleBase : ToggleButton
    {
        /// <summary>
        /// The default brush is stored in the metadata as one instance, so every toggle that never
        /// sets this property shares that same object instead of getting its own copy.
        /// </summary>
        public static readonly DependencyProperty CheckedBackgroundProperty = DependencyProperty.Register(
            "CheckedBackground", typeof(Brush), typeof(ToggleBase), 
            new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(222, 190, 190))));

        public static readonly DependencyProperty BubbleCheckedBackgroundProperty = DependencyProperty.Register(
            "BubbleCheckedBackground", typeof(Brush), typeof(ToggleBase), 
            new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(250, 90, 90))));

        /// <summary>
        /// The default is 1.0. No validation or coercion is registered, so zero or negative values
        /// are stored as given.
        /// </summary>
        public static readonly DependencyProperty BubbleScaleProperty = DependencyProperty.Register(
            "BubbleScale", typeof(double), typeof(ToggleBase), new PropertyMetadata(1d));

        public static readonly DependencyProperty BubbleUncheckedBackgroundProperty = DependencyProperty.Register(
            "BubbleUncheckedBackground", typeof(Brush), typeof(ToggleBase), 
            new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(153, 153, 153))));

        /// <summary>
        /// Property for <see cref="UncheckedBackground"/>
        /// </summary>
        public static readonly DependencyProperty UncheckedBackgroundProperty = DependencyProperty.Register("UncheckedBackground",
            typeof(Brush), typeof(ToggleBase), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(216, 216, 216))));

        /// <summary>
        /// Property for <see cref="CheckedBackground"/> 
        /// </summary>
        public Brush CheckedBackground
        {
            // The cast always succeeds because SetValue rejects values that are not Brush; null is
            // accepted and reads back as null.
            get { return (Brush)GetValue(CheckedBackgroundProperty); }
            set { SetValue(CheckedBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets brush used for background of bubble when button state is On
        /// </summary>
        public Brush BubbleCheckedBackground
        {
            get { return (Brush)GetValue(BubbleCheckedBackgroundProperty); }
            set { SetValue(BubbleCheckedBackgroundProperty, value); }
        }

        public double BubbleScale
        {
            // Unboxing never meets null here, since a double property always resolves to a value,
            // at least the 1.0 default.
            get { return (double)GetValue(BubbleScaleProperty); }
            set { SetValue(BubbleScaleProperty, value); }
        }

        /// <summary>
        /// Gets or sets brush used for background of bubble when button state is Off
        /// </summary>
        public Brush BubbleUncheckedBackground
        {
            get { return (Brush)GetValue(BubbleUncheckedBackgroundProperty); }
            set { SetValue(BubbleUncheckedBackgroundProperty, value); }
        }

        /// <summary>
        /// Property for <see cref="UncheckedBackground"/>
        /// </summary>
        public Brush UncheckedBackground
        {
            get { return (Brush)GetValue(UncheckedBackgroundProperty); }
            set { SetValue(UncheckedBackgroundProperty, value); }
        }
    }
}
