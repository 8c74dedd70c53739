/*
 * Keeps a Popup tied to a target element and closes or repositions it as the target's window
 * changes. Setting AttachedTarget on a popup stores that popup as AttachedPopup on the target,
 * which in turn hooks the target's Loaded event. There, handlers on the element and its window
 * hide the popup on focus loss, mouse-up or minimise, and nudge its offsets on move or resize. All
 * of these handlers are removed when the element unloads.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System;
using Braletor.Galrovio.UI.Extensions;

namespace Braletor.Galrovio.UI.Services
{
    public class PopupService
    {
        public static readonly DependencyProperty AttachedPopupProperty = DependencyProperty.RegisterAttached("AttachedPopup", typeof(Popup), typeof(PopupService), new PropertyMetadata(null, new PropertyChangedCallback((o, e) =>
        {
            // Wiring waits for Loaded, when Window.GetWindow can find the hosting window.
            if (o is FrameworkElement element)
            {
                element.Loaded += Element_Loaded;
            }
        })));

        public static Popup GetAttachedPopup(DependencyObject obj)
        {
            return (Popup)obj.GetValue(AttachedPopupProperty);
        }

        public static void SetAttachedPopup(DependencyObject obj, Popup popup)
        {
            obj.SetValue(AttachedPopupProperty, popup);
        }

        public static readonly DependencyProperty AttachedTargetProperty = DependencyProperty.RegisterAttached("AttachedTarget", typeof(DependencyObject), typeof(PopupService), new PropertyMetadata(null, new PropertyChangedCallback((o, e) =>
        {
            // A popup passes itself to the target. Any other element, such as content inside a
            // popup, forwards the target to the Popup that FindParent returns, which then takes
            // the first branch. The Equals check skips the set when that popup already points at
            // the same target.
            if (e.NewValue is DependencyObject target)
            {
                if (o is Popup popup)
                {
                    SetAttachedPopup(target, popup);
                }
                else if (o.FindParent<Popup>() is Popup parentPopup && !Equals(GetAttachedTarget(parentPopup), target))
                {
                    SetAttachedTarget(parentPopup, target);
                }
            }
        })));

        public static DependencyObject GetAttachedTarget(DependencyObject obj)
        {
            return (DependencyObject)obj.GetValue(AttachedTargetProperty);
        }

        public static void SetAttachedTarget(DependencyObject obj, DependencyObject value)
        {
            obj.SetValue(AttachedTargetProperty, value);
        }

        /// <summary>
        /// Closes the popup stored on the target element; every hiding handler below goes through
        /// here.
        /// </summary>
        private static void HidePopup(DependencyObject element)
        {
            Popup popup = GetAttachedPopup(element);
            popup.IsOpen = false;
        }

        /// <summary>
        /// Offsets are read from the target element, not the popup, and RelocatePopup reapplies
        /// them. Both default to 0.
        /// </summary>
        public static readonly DependencyProperty PopupHorizontalOffsetProperty = DependencyProperty.RegisterAttached("PopupHorizontalOffset", typeof(double), typeof(PopupService));

        public static double GetPopupHorizontalOffset(DependencyObject obj)
        {
            return (double)obj.GetValue(PopupHorizontalOffsetProperty);
        }

        public static void SetPopupHorizontalOffset(DependencyObject obj, double offset)
        {
            obj.SetValue(PopupHorizontalOffsetProperty, offset);
        }

        public static readonly DependencyProperty PopupVerticalOffsetProperty = DependencyProperty.RegisterAttached("PopupVerticalOffset", typeof(double), typeof(PopupService));

        public static double GetPopupVerticalOffset(DependencyObject obj)
        {
            return (double)obj.GetValue(PopupVerticalOffsetProperty);
        }

        public static void SetPopupVerticalOffset(DependencyObject obj, double offset)
        {
            obj.SetValue(PopupVerticalOffsetProperty, offset);
        }

        /// <summary>
        /// 重设下弹出窗位置,否则容易位置错乱
        /// </summary>
        /// <param name="element"></param>
        private static void RelocatePopup(DependencyObject element)
        {
            Popup popup = GetAttachedPopup(element);
            double horOffset = GetPopupHorizontalOffset(element);
            double verOffset = GetPopupVerticalOffset(element);
            // Setting the same offset again would not count as a property change. So each offset
            // is first moved by 0.1 and then restored, which makes the popup recompute its
            // placement against the target's new screen position. For example, an offset of 10
            // becomes 10.1 and then 10.
            popup.HorizontalOffset = horOffset + 0.1;
            popup.HorizontalOffset = horOffset;
            popup.VerticalOffset = verOffset + 0.1;
            popup.VerticalOffset = verOffset;
        }

        private static void Element_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                // May be null when the element has no hosting window; then only the element's
                // LostFocus handler is attached.
                Window window = Window.GetWindow(element);
                // Handlers are kept so they can be removed when the element is unloaded.
                RoutedEventHandler lostFocus = (o, a) =>
                {
                    HidePopup(element);
                };
                EventHandler locationChanged = (o, a) =>
                {
                    RelocatePopup(element);
                };
                SizeChangedEventHandler sizeChanged = (o, a) =>
                {
                    RelocatePopup(element);
                };
                MouseButtonEventHandler mouseUp = (o, a) =>
                {
                    HidePopup(element);
                };
                EventHandler stateChanged = (o, a) =>
                {
                    // Only minimising hides the popup; restoring or maximising leaves it as it is.
                    if (window.WindowState == WindowState.Minimized)
                    {
                        HidePopup(element);
                    }
                };
                KeyboardFocusChangedEventHandler lostKeyboardFocus = (o, a) => HidePopup(element);
                element.LostFocus += lostFocus;
                if (window != null)
                {
                    window.LocationChanged += locationChanged;
                    window.SizeChanged += sizeChanged;
                    window.MouseUp += mouseUp;
                    window.StateChanged += stateChanged;
                    window.LostKeyboardFocus += lostKeyboardFocus;
                }
                // Declared before assignment so the lambda can unsubscribe itself. It detaches
                // every handler added above, and a later Loaded adds a fresh set using the window
                // current at that time.
                RoutedEventHandler unloaded = null;
                unloaded = (o, a) =>
                {
                    element.Unloaded -= unloaded;
                    element.LostFocus -= lostFocus;
                    if (window != null)
                    {
                        window.LocationChanged -= locationChanged;
                        window.SizeChanged -= sizeChanged;
                        window.MouseUp -= mouseUp;
                        window.StateChanged -= stateChanged;
                        window.LostKeyboardFocus -= lostKeyboardFocus;
                    }
                };
                element.Unloaded += unloaded;
            }
        }
    }
}
