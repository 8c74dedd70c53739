/*
 * Window code-behind for the rolling tool: it creates the view model from the config and passes it
 * to the base window. It also commits pending edits in the offset and AngleOthersBox text boxes
 * whenever a mouse button goes down in the window or the pointer leaves it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.ViewModels;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Views;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Views
{
    /// <summary>
    /// MEPCurveRollingView.xaml 的交互逻辑
    /// </summary>
    public partial class MEPCurveRollingView : GalrovioRevitCommandWindow<MEPCurveRollingOptions>
    {
        public MEPCurveRollingView(IUIConfig<MEPCurveRollingOptions> config) : base(new MEPCurveRollingViewModel(config))
        {
            // Handlers are attached before InitializeComponent, and both run the same commit of
            // the two boxes.
            PreviewMouseDown += MEPCurveRollingView_OnMouseDown;
            MouseLeave += MEPCurveRollingView_MouseLeave;


            InitializeComponent();
        }

        private void MEPCurveRollingView_MouseLeave(object sender, MouseEventArgs e)
        {
            UpdateRollingOffset();
            UpdateAngleOthers();
        }

        private void MEPCurveRollingView_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            UpdateRollingOffset();
            UpdateAngleOthers();
        }

        private void UpdateAngleOthers()
        {
            UpdateTextBox(AngleOthersBox);
        }

        private void UpdateRollingOffset()
        {
            UpdateTextBox(RollingOffsetBox);
        }

        private void UpdateTextBox(TextBox textBox)
        {
            var bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
            // IsDirty is true only when the box holds text not yet written to its source, so an
            // unedited box triggers no update, and a missing binding gives null and is skipped.
            if (bindingExpression?.IsDirty == true)
            {
                bindingExpression.UpdateSource();
            }
        }
    }
}
