/*
 * Attached properties that let XAML drive and observe the mouse. They capture the mouse through a
 * bindable flag, stop mouse-down events from bubbling, and publish an element's last button, click
 * count and pointer position. MonitorMouse ties these together: its handlers write MouseButton,
 * MouseClicks and MousePosition on the element. On focus changes they toggle IsMouseCaptured,
 * whose callback then captures or releases the mouse. The output properties bind two-way by
 * default, so a view model can receive them.
 */
using System.Windows;
using System.Windows.Input;

namespace Braletor.Galrovio.UI.Services
{
    public class MouseService
    {
        /// <summary>
        /// No change callback is registered, so this flag only stores a value for other code to
        /// read. Its default is false.
        /// </summary>
        public static readonly DependencyProperty IgnoreMouseClickWhenModalWindowPopupProperty = DependencyProperty.RegisterAttached("IgnoreMouseClickWhenModalWindowPopup", typeof(bool), typeof(MouseService));

        public static bool GetIgnoreMouseClickWhenModalWindowPopup(DependencyObject obj)
        {
            return (bool)obj.GetValue(IgnoreMouseClickWhenModalWindowPopupProperty);
        }

        public static void SetIgnoreMouseClickWhenModalWindowPopup(DependencyObject obj, bool value)
        {
            obj.SetValue(IgnoreMouseClickWhenModalWindowPopupProperty, value);
        }

        /// <summary>
        /// Setting true captures the mouse; setting false releases a capture this element holds.
        /// </summary>
        public static readonly DependencyProperty IsMouseCapturedProperty = DependencyProperty.RegisterAttached("IsMouseCaptured", typeof(bool), typeof(MouseService), new FrameworkPropertyMetadata(false, new PropertyChangedCallback((o, e) =>
        {
            if (o is FrameworkElement element)
            {
                // The callback only runs when the value actually changes, so setting true twice
                // captures once. Any value other than true releases the capture.
                if (e.NewValue is bool booleanNewValue && booleanNewValue)
                    element.CaptureMouse();
                else
                    element.ReleaseMouseCapture();
            }
        })) { BindsTwoWayByDefault = true });

        public static bool GetIsMouseCaptured(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseCapturedProperty);
        }

        public static void SetIsMouseCaptured(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseCapturedProperty, value);
        }

        /// <summary>
        /// Any non-null value hooks both handlers. Unsubscribing first keeps a handler from being
        /// added twice when the value changes from one non-null value to another. The handlers read
        /// the current value each time, so setting false later lets events bubble again without
        /// unhooking.
        /// </summary>
        public static readonly DependencyProperty PreventBubbleProperty = DependencyProperty.RegisterAttached("PreventBubble", typeof(bool?), typeof(MouseService), new PropertyMetadata(null, new PropertyChangedCallback((o, e) =>
        {
            if (o is FrameworkElement element)
            {
                if (e.NewValue != null)
                {
                    element.MouseLeftButtonDown -= Element_MouseLeftButtonDown;
                    element.MouseLeftButtonDown += Element_MouseLeftButtonDown;
                    element.MouseDown -= Element_MouseDown;
                    element.MouseDown += Element_MouseDown;
                }
            }
        })));

        public static bool GetPreventBubble(DependencyObject obj)
        {
            return (bool)obj.GetValue(PreventBubbleProperty);
        }

        public static void SetPreventBubble(DependencyObject obj, bool value)
        {
            obj.SetValue(PreventBubbleProperty, value);
        }

        /// <summary>
        /// Handled mirrors the current PreventBubble value. With true, the event stops at this
        /// element, and ancestor handlers that ignore handled events do not see it.
        /// </summary>
        private static void Element_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement frameworkElement)
                e.Handled = GetPreventBubble(frameworkElement);
        }

        private static void Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement frameworkElement)
                e.Handled = GetPreventBubble(frameworkElement);
        }

        /// <summary>
        /// Setting true subscribes four handlers. Because the callback only runs on a change,
        /// repeated true values do not stack subscriptions.
        /// </summary>
        public static readonly DependencyProperty MonitorMouseProperty = DependencyProperty.RegisterAttached("MonitorMouse", typeof(bool), typeof(MouseService), new PropertyMetadata(false, new PropertyChangedCallback((o, e) =>
        {
            if (o is FrameworkElement element)
            {
                if (e.NewValue is bool booleanNewValue && booleanNewValue)
                {
                    element.MouseDown += MonitorMouseDown;
                    element.MouseMove += MonitorMouseMove;
                    element.LostFocus += MonitorMouseLostFocus;
                    element.GotFocus += MonitorMouseGotFocus;
                }
                else
                {
                    element.MouseDown -= MonitorMouseDown;
                    element.MouseMove -= MonitorMouseMove;
                }
            }
        })));

        /// <summary>
        /// Records which button changed and its click count. For example, a double click with the
        /// left button stores Left and 2.
        /// </summary>
        private static void MonitorMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                SetMouseButton(element, e.ChangedButton);
                SetMouseClicks(element, e.ClickCount);
            }
        }

        /// <summary>
        /// Setting IsMouseCaptured goes through its change callback, so gaining focus captures the
        /// mouse and losing focus releases it.
        /// </summary>
        private static void MonitorMouseGotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                SetIsMouseCaptured(element, true);
            }
        }

        private static void MonitorMouseLostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                SetIsMouseCaptured(element, false);
            }
        }

        /// <summary>
        /// The position is relative to the element's own top-left corner and is rewritten on every
        /// move event the element receives.
        /// </summary>
        private static void MonitorMouseMove(object sender, MouseEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                SetMousePosition(element, e.GetPosition(element));
            }
        }

        public static bool GetMonitorMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(MonitorMouseProperty);
        }

        public static void SetMonitorMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(MonitorMouseProperty, value);
        }

        /// <summary>
        /// Two-way by default, so a binding receives the value MonitorMouseDown writes. Until the
        /// first press it reads as Left, the enum's zero value.
        /// </summary>
        public static readonly DependencyProperty MouseButtonProperty = DependencyProperty.RegisterAttached("MouseButton", typeof(MouseButton), typeof(MouseService), new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });

        public static MouseButton GetMouseButton(DependencyObject obj)
        {
            return (MouseButton)obj.GetValue(MouseButtonProperty);
        }

        public static void SetMouseButton(DependencyObject obj, MouseButton value)
        {
            obj.SetValue(MouseButtonProperty, value);
        }

        /// <summary>
        /// Holds the click count reported with the last mouse-down, and 0 before any press.
        /// </summary>
        public static readonly DependencyProperty MouseClicksProperty = DependencyProperty.RegisterAttached("MouseClicks", typeof(int), typeof(MouseService), new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });

        public static int GetMouseClicks(DependencyObject obj)
        {
            return (int)obj.GetValue(MouseClicksProperty);
        }

        public static void SetMouseClicks(DependencyObject obj, int value)
        {
            obj.SetValue(MouseClicksProperty, value);
        }

        /// <summary>
        /// Holds the last pointer position relative to the element, and (0,0) until the first move.
        /// </summary>
        public static readonly DependencyProperty MousePositionProperty = DependencyProperty.RegisterAttached("MousePosition", typeof(Point), typeof(MouseService), new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });

        public static Point GetMousePosition(DependencyObject obj)
        {
            return (Point)obj.GetValue(MousePositionProperty);
        }

        public static void SetMousePosition(DependencyObject obj, Point value)
        {
            obj.SetValue(MousePositionProperty, value);
        }
    }
}
