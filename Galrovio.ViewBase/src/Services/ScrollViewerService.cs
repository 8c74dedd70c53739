/*
 * Adds two behaviours to ScrollViewer through attached properties. LoadMoreCommand runs a command
 * when the user scrolls down to the bottom. Set on a ScrollViewer, it hooks ScrollChanged
 * directly. Set on another element, it waits for that element's first SizeChanged and copies the
 * command onto the first ScrollViewer found among its descendants. ScrollToMousePosition
 * auto-scrolls while the mouse is held and dragged near the top or bottom edge. Mouse handlers
 * keep a private IsMouseDown flag and compute a ScrollSpeed, and each ScrollChanged moves the
 * offset by that speed again, so scrolling continues. Both flag and speed are private attached
 * properties, so all state is kept per viewer.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Braletor.Galrovio.UI.Extensions;
using MahApps.Metro.Specialized.Controls;

namespace Braletor.Galrovio.UI.Services
{
    /// <summary>
    /// ScrollViewer依附属性
    /// </summary>
    public class ScrollViewerService
    {
        /// <summary>
        /// 加载更多的命令
        /// </summary>
        public static readonly DependencyProperty LoadMoreCommandProperty =
            DependencyProperty.RegisterAttached("LoadMoreCommand", typeof(ICommand), typeof(ScrollViewerService),
                new PropertyMetadata(null, (o, e) =>
                {
                    // A null value leaves any existing ScrollChanged subscription in place. That
                    // handler then finds no command and does nothing.
                    if (!(e.NewValue is ICommand)) return;
                    if (o is ScrollViewer viewer)
                    {
                        ApplyCommand(viewer);
                        return;
                    }

                    if (o is FrameworkElement element)
                    {
                        // The search for an inner ScrollViewer waits until the element's first
                        // SizeChanged.
                        element.SizeChanged += Element_SizeChanged;
                    }
                }));

        /// <summary>
        /// 鼠标按下标记
        /// </summary>
        private static readonly DependencyProperty IsMouseDownProperty =
            DependencyProperty.RegisterAttached("IsMouseDown", typeof(bool), typeof(ScrollViewerService),
                new PropertyMetadata(false, (o, e) =>
                {
                    // Releasing the button resets the speed to 0, which stops auto-scroll.
                    if (o is ScrollViewer sv && e.NewValue is bool @switch && !@switch)
                    {
                        SetScrollSpeed(sv, 0);
                    }
                }));

        /// <summary>
        /// 滚动速度
        /// </summary>
        private static readonly DependencyProperty ScrollSpeedProperty =
            DependencyProperty.RegisterAttached("ScrollSpeed", typeof(double), typeof(ScrollViewerService),
                new PropertyMetadata(0.0, (o, e) =>
                {
                    if (o is ScrollViewer sv)
                    {
                        // A speed change also scrolls right away by the new value. Because the
                        // callback runs only on change, setting the same speed twice does not
                        // scroll twice.
                        sv.ScrollToVerticalOffset(sv.VerticalOffset + (double)e.NewValue);
                    }
                }));

        /// <summary>
        /// 滚动条滚动至鼠标位置
        /// </summary>
        public static readonly DependencyProperty ScrollToMousePositionProperty =
            DependencyProperty.RegisterAttached("ScrollToMousePosition", typeof(bool), typeof(ScrollViewerService),
                new PropertyMetadata(false, (o, e) =>
                {
                    // The target viewer is the element itself if it is a ScrollViewer, else its
                    // nearest ScrollViewer ancestor.
                    ScrollViewer sv = null;
                    if (o is ScrollViewer viewer)
                    {
                        sv = viewer;
                    }
                    else if (o is FrameworkElement element && element.FindParent<ScrollViewer>() is ScrollViewer ssv)
                    {
                        sv = ssv;
                    }
                    else if (o is FrameworkElement pending && !pending.IsLoaded)
                    {
                        // The parent ScrollViewer is searched again once the element is loaded.
                        pending.Loaded -= Element_Loaded_ToMousePosition;
                        pending.Loaded += Element_Loaded_ToMousePosition;
                        return;
                    }

                    // A loaded element with no ScrollViewer ancestor, or a non-FrameworkElement,
                    // is ignored.
                    if (sv is null) return;

                    if (e.NewValue is bool value && value)
                    {
                        // These hook the general PreviewMouseDown and PreviewMouseUp, so any mouse
                        // button sets or clears the flag.
                        sv.PreviewMouseDown += Viewer_PreviewMouseLeftButtonDown;
                        sv.PreviewMouseUp += Viewer_PreviewMouseLeftButtonUp;
                        sv.PreviewMouseMove += Viewer_PreviewMouseMove;
                        sv.ScrollChanged += Viewer_ScrollChanged_ToMousePosition;
                    }
                    else
                    {
                        // Turning the flag off detaches from the viewer found at this moment.
                        sv.PreviewMouseDown -= Viewer_PreviewMouseLeftButtonDown;
                        sv.PreviewMouseUp -= Viewer_PreviewMouseLeftButtonUp;
                        sv.PreviewMouseMove -= Viewer_PreviewMouseMove;
                        sv.ScrollChanged -= Viewer_ScrollChanged_ToMousePosition;
                    }
                }));

        /// <summary>
        /// 获取鼠标按下标记
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static bool GetIsMouseDown(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseDownProperty);
        }

        /// <summary>
        /// 设置鼠标按下标记
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        private static void SetIsMouseDown(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseDownProperty, value);
        }

        /// <summary>
        /// 获取加载更多的命令
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static ICommand GetLoadMoreCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(LoadMoreCommandProperty);
        }

        /// <summary>
        /// 设置加载更多的命令
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetLoadMoreCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(LoadMoreCommandProperty, value);
        }

        /// <summary>
        /// Height in device-independent pixels of the bands at the top and bottom edges where a
        /// held mouse starts auto-scroll.
        /// </summary>
        private static double Tolerance { get; } = 30;

        /// <summary>
        /// 获取滚动速度
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static double GetScrollSpeed(DependencyObject obj)
        {
            return (double)obj.GetValue(ScrollSpeedProperty);
        }

        /// <summary>
        /// 设置滚动速度
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        private static void SetScrollSpeed(DependencyObject obj, double value)
        {
            obj.SetValue(ScrollSpeedProperty, value);
        }

        /// <summary>
        /// 滚动条滚动至鼠标位置
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetScrollToMousePosition(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollToMousePositionProperty);
        }

        /// <summary>
        /// 滚动条滚动至鼠标位置
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetScrollToMousePosition(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollToMousePositionProperty, value);
        }

        /// <summary>
        /// 应用命令
        /// </summary>
        /// <param name="viewer"></param>
        private static void ApplyCommand(ScrollViewer viewer)
        {
            viewer.ScrollChanged -= Viewer_ScrollChanged;
            viewer.ScrollChanged += Viewer_ScrollChanged;
        }

        //监听元素大小变化
        private static void Element_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!(sender is FrameworkElement element))
                return;
            //只监听一次
            element.SizeChanged -= Element_SizeChanged;

            // Only the first ScrollViewer found receives the command. If none is found, nothing is
            // wired, and because the handler is already removed, the search is not retried.
            var vs = element.FindChildren<ScrollViewer>(true)?.ToArray();
            if (vs != null && vs.Any())
            {
                SetLoadMoreCommand(vs.First(), GetLoadMoreCommand(element));
            }
        }

        //元素加载后查找父级ScrollViewer
        private static void Element_Loaded_ToMousePosition(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement element)) return;
            element.Loaded -= Element_Loaded_ToMousePosition;
            // The flag is checked again because it may have been switched off before the element
            // finished loading.
            if (!GetScrollToMousePosition(element)) return;
            if (!(element.FindParent<ScrollViewer>() is ScrollViewer sv)) return;
            // Removing before adding avoids duplicate subscriptions when several flagged children
            // of the same viewer load.
            sv.PreviewMouseDown -= Viewer_PreviewMouseLeftButtonDown;
            sv.PreviewMouseUp -= Viewer_PreviewMouseLeftButtonUp;
            sv.PreviewMouseMove -= Viewer_PreviewMouseMove;
            sv.ScrollChanged -= Viewer_ScrollChanged_ToMousePosition;
            sv.PreviewMouseDown += Viewer_PreviewMouseLeftButtonDown;
            sv.PreviewMouseUp += Viewer_PreviewMouseLeftButtonUp;
            sv.PreviewMouseMove += Viewer_PreviewMouseMove;
            sv.ScrollChanged += Viewer_ScrollChanged_ToMousePosition;
        }

        //左键按下更新标记
        private static void Viewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ScrollViewer viewer)) return;
            // Presses that start on a scroll bar are excluded, so dragging the thumb does not
            // start auto-scroll.
            if (e.OriginalSource is ScrollBar) return;
            SetIsMouseDown(viewer, true);
        }

        //左键抬起更新标记
        private static void Viewer_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ScrollViewer viewer)) return;
            SetIsMouseDown(viewer, false);
        }

        //更新滚动速度
        private static void Viewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!(sender is ScrollViewer viewer && GetIsMouseDown(viewer))) return;
            // Clears the flag when the button was released without a mouse-up reaching the viewer.
            if (e.LeftButton == MouseButtonState.Released)
            {
                SetIsMouseDown(viewer, false);
                return;
            }
            var point = e.GetPosition(viewer);

            // Example: with ActualHeight 300 the neutral band is 30 to 270, where the speed stays
            // 0.
            if (point.Y >= Tolerance && point.Y <= viewer.ActualHeight - Tolerance)
            {
                SetScrollSpeed(viewer, 0);
                return;
            }
            // Near the bottom, diff is positive: at Y=290 it is 290-300+30 = 20, giving a speed of
            // 0.2. Near the top it is negative: at Y=10, diff is -20 and the speed is -0.2,
            // scrolling up. Beyond the viewer the value grows, e.g. Y=-70 gives -1.0.
            var diff = point.Y > viewer.ActualHeight - Tolerance ? point.Y - viewer.ActualHeight + Tolerance : point.Y - Tolerance;
            SetScrollSpeed(viewer, diff * 0.01d);
        }

        //滚动触发命令
        private static void Viewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (!(sender is ScrollViewer viewer)) return;
            // Only downward movement counts; upward or zero changes are ignored.
            if (e.VerticalChange < 1E-6) return;
            // Fires only once the offset has reached ScrollableHeight, i.e. the bottom. The
            // command receives a null parameter.
            if (viewer.ScrollableHeight > viewer.VerticalOffset) return;
            var cmd = GetLoadMoreCommand(viewer);
            if (cmd?.CanExecute(null) == true)
            {
                cmd.Execute(null);
            }
        }

        /// <summary>
        /// 滚动到鼠标位置的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Viewer_ScrollChanged_ToMousePosition(object sender, ScrollChangedEventArgs e)
        {
            if (!(sender is ScrollViewer viewer)) return;
            // Scrolling here raises another ScrollChanged, so auto-scroll keeps going until the
            // speed returns to 0 or the offset stops changing at an end.
            viewer.ScrollToVerticalOffset(viewer.VerticalOffset + GetScrollSpeed(viewer));
        }
    }
}
