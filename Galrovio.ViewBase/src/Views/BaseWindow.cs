using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Braletor.Galrovio.UI.Utilities;

namespace Braletor.Galrovio.UI.Views
{
    /// <summary>
    /// A Window whose minimise and maximise/restore title-bar buttons can be hidden, and
    /// which carries the shared styles (Styles/Styles.xaml).
    /// </summary>
    public class BaseWindow : Window
    {
        private const int GwlStyle = -16;
        private const int WsMaximizeBox = 0x10000;
        private const int WsMinimizeBox = 0x20000;

        public static readonly DependencyProperty ShowMinButtonProperty = DependencyProperty.Register(
            nameof(ShowMinButton), typeof(bool), typeof(BaseWindow), new PropertyMetadata(true, OnButtonVisibilityChanged));

        public static readonly DependencyProperty ShowMaxRestoreButtonProperty = DependencyProperty.Register(
            nameof(ShowMaxRestoreButton), typeof(bool), typeof(BaseWindow), new PropertyMetadata(true, OnButtonVisibilityChanged));

        public bool ShowMinButton
        {
            get { return (bool)GetValue(ShowMinButtonProperty); }
            set { SetValue(ShowMinButtonProperty, value); }
        }

        public bool ShowMaxRestoreButton
        {
            get { return (bool)GetValue(ShowMaxRestoreButtonProperty); }
            set { SetValue(ShowMaxRestoreButtonProperty, value); }
        }

        /// <summary>
        /// The styles are merged after the XAML has set the window's own resources, so that a view
        /// declaring Window.Resources keeps them too.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            Resources.MergedDictionaries.Add(ResourceUtility.GetResourceDictionary(new Uri("/Galrovio.ViewBase;component/Styles/Styles.xaml", UriKind.Relative)));
            base.OnInitialized(e);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            UpdateTitleButtons();
        }

        private static void OnButtonVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BaseWindow)d).UpdateTitleButtons();
        }

        private void UpdateTitleButtons()
        {
            var handle = new WindowInteropHelper(this).Handle;
            if (handle == IntPtr.Zero)
            {
                return;
            }

            var style = GetWindowLong(handle, GwlStyle);
            style = ShowMinButton ? style | WsMinimizeBox : style & ~WsMinimizeBox;
            style = ShowMaxRestoreButton ? style | WsMaximizeBox : style & ~WsMaximizeBox;
            SetWindowLong(handle, GwlStyle, style);
        }

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
