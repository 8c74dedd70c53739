/*
 * Window helpers. A bubbling ContentRendered routed event comes with add and remove helpers that
 * only act on Window instances. An AllowMove flag, when false, blocks moving the window through a
 * hook on its native message loop.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace Braletor.Galrovio.UI.Services
{
    public class WindowService
    {
        public static readonly RoutedEvent ContentRenderedEvent = EventManager.RegisterRoutedEvent("ContentRendered", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowService));

        public static void AddContentRenderedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is Window window)
                window.AddHandler(ContentRenderedEvent, handler);
        }

        /// <summary>
        /// Only a change to false does anything: it queues the hook for SourceInitialized. The flag
        /// must therefore be set before the window's handle is created to take effect.
        /// </summary>
        public static DependencyProperty AllowMoveProperty = DependencyProperty.RegisterAttached("AllowMove", typeof(bool), typeof(WindowService), new PropertyMetadata(true, (o, e) =>
        {
            if (o is not Window window) return;
            if (!(bool)e.NewValue)
                window.SourceInitialized += Window_SourceInitialized;
        }));

        public static bool GetAllowMove(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowMoveProperty);
        }

        public static void SetAllowMove(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowMoveProperty, value);
        }

        public static void RemoveContentRenderedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is Window window)
                window.RemoveHandler(ContentRenderedEvent, handler);
        }

        private static void Window_SourceInitialized(object sender, EventArgs e)
        {
            if (sender is not Window window) return;
            var wih = new WindowInteropHelper(window);
            var hWnd = wih.Handle;
            // FromHwnd can return null, in which case no hook is added.
            var src = HwndSource.FromHwnd(hWnd);
            src?.AddHook(WndProc);
        }

        private const int WM_SYS_COMMAND = 0x112;
        private const int WM_SC_MOVE = 0xF010;

        private static IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_SYS_COMMAND:
                    // The low four bits of wParam are used by the system, so they are masked off
                    // before comparing with the move command. Marking the message handled stops
                    // the move, while every other message passes through with handled left false.
                    int command = wParam.ToInt32() & 0xfff0;
                    if (command == WM_SC_MOVE)
                    {
                        handled = true;
                    }
                    break;
            }
            return IntPtr.Zero;
        }
    }
}
