/*
 * A fixed-size, non-resizable tool window with its view model as DataContext. It has no minimize
 * or maximize buttons and is not shown in the taskbar. The window wires itself to the view model's
 * config. Closing calls Terminate on the config, and the mouse leaving the window calls Focus on
 * it. The HideOnClosing attached property is set to true.
 */
using Braletor.Galrovio.UI.DependencyProperties;
using Braletor.Galrovio.UI.Views;
using Braletor.Galrovio.Revit.Plugin.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace Braletor.Galrovio.Revit.Plugin.Views
{   
    public class GalrovioRevitCommandWindow<T> :BaseWindow
    {
        public GalrovioRevitCommandWindow(GalrovioRevitCommandViewModel<T> viewModel)
        {
            ViewModel = viewModel;

            DataContext = viewModel;
            SizeToContent = SizeToContent.WidthAndHeight;
            // Manual startup location means the window opens at whatever Left and Top the caller
            // assigns.
            WindowStartupLocation = WindowStartupLocation.Manual;
            ShowInTaskbar = false;
            ShowMinButton = false;
            ShowMaxRestoreButton = false;
            ResizeMode = ResizeMode.NoResize;

            Closing += GalrovioRevitCommandWindow_Closing;
            MouseLeave += GalrovioRevitCommandWindow_MouseLeave;

            WindowProperty.SetHideOnClosing(this, true);
        }

        protected GalrovioRevitCommandViewModel<T> ViewModel { get; }

        private void GalrovioRevitCommandWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close attempt. The event is never cancelled here.
            ViewModel.Config.Terminate();
        }

        private void GalrovioRevitCommandWindow_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ViewModel.Config.Focus();
        }
    }
}
