/*
 * Attached properties for buttons and menu items: CommandParameter pushes its value onto the
 * element's own CommandParameter and then re-assigns the element's Command, while a hover Brush
 * and a CornerRadius only hold values for styles or templates to read. The static Get/Set pairs
 * are the accessors WPF needs to use these properties from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Braletor.Galrovio.UI.DependencyProperties
{
    public class ButtonProperty
    {
        /// <summary>
        ///     解决ListView Menu CommandParameter绑定不上项问题
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof (object), typeof (ButtonProperty),
                new PropertyMetadata(null,
                    CommandParameter_Changed));

        private static void CommandParameter_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only MenuItem and ButtonBase pass this check; on any other element the value is
            // stored but has no further effect.
            if (d is MenuItem || d is System.Windows.Controls.Primitives.ButtonBase)
            {
                // dynamic gives one code path to CommandParameter and Command, which the two types
                // declare separately.
                dynamic button = d;
                button.CommandParameter = e.NewValue;
                var command = button.Command;
                // The parameter is set first, and then Command is cleared and restored to the same
                // instance. The control therefore sees a Command change and hooks the command
                // again while the new parameter is already in place.
                button.Command = null;
                button.Command = command;
            }
        }

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        ///     按钮悬浮背景色
        /// </summary>
        public static DependencyProperty HoverBackgroundProperty =
            DependencyProperty.RegisterAttached("HoverBackground", typeof (Brush), typeof (ButtonProperty),
                new UIPropertyMetadata());

        public static Brush GetHoverBackground(DependencyObject obj)
        {
            // Returns null when no brush was set, because the metadata gives no default.
            return (Brush) (obj.GetValue(HoverBackgroundProperty));
        }

        public static void SetHoverBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(HoverBackgroundProperty, value);
        }

        /// <summary>
        ///     圆角
        /// </summary>
        public static DependencyProperty CornerRadiusProperty =
            DependencyProperty.RegisterAttached("CornerRadius", typeof (CornerRadius), typeof (ButtonProperty),
                new PropertyMetadata(new CornerRadius(0)));

        public static CornerRadius GetCornerRadius(DependencyObject obj)
        {
            return (CornerRadius) obj.GetValue(CornerRadiusProperty);
        }

        public static void SetCornerRadius(DependencyObject obj, CornerRadius radius)
        {
            obj.SetValue(CornerRadiusProperty, radius);
        }
    }
}
