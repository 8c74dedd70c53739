/*
 * Code-behind for the opening options view. It builds its view model from the two configs and
 * limits twenty numeric text boxes to integer input. When the mouse is pressed inside the view or
 * leaves it, it pushes their text to the bindings in one batch. The same twenty boxes are filtered
 * and listed in TextBoxesToBeUpdateExplicit, and that array is assigned at the end of the
 * constructor, after InitializeComponent has created the named boxes.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Views
{
    #region Using

    using Extensions;

    using Braletor.Galrovio.Revit.Plugin.Interfaces;

    using Braletor.Galrovio.Revit.Plugin.ViewModels;

    using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;

    using Options;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    #endregion

    /// <summary>
    /// OpeningView.xaml 的交互逻辑
    /// </summary>
    public partial class OpeningView
    {
        /// <summary>
        /// Holds the same twenty boxes that get input filters in the constructor, so the two mouse
        /// handlers can pass their text to the bindings together.
        /// </summary>
        private TextBox[] TextBoxesToBeUpdateExplicit { get; }

        /// <summary>
        /// The base receives a new OpeningViewModel, and the switch button handler later casts
        /// ViewModel back to that type to reach OpeningUIConfig.
        /// </summary>
        public OpeningView(IUIConfig<OpeningCommandOptions> config, IOpeningUIConfig openingUIConfig) : base(new ViewModels.OpeningViewModel(config, openingUIConfig))
        {
            PreviewMouseDown += OpeningView_PreviewMouseDown;
            MouseLeave += OpeningView_MouseLeave;
            InitializeComponent();
            // The filters must come after InitializeComponent, because the named text boxes only
            // exist from that point on.
            AutoSizeRoundingResolutionTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);
            // The four auto-size margins accept zero as well, unlike the rounding resolution and
            // the fixed sizes, which must be positive.
            PipeOpeningAutoSizeMarginTextBox.ControlInput(TextBoxExtensions.EnsureNonNegativeIntegerInput);
            DuctOpeningAutoSizeMarginTextBox.ControlInput(TextBoxExtensions.EnsureNonNegativeIntegerInput);
            CableTrayOpeningAutoSizeMarginTextBox.ControlInput(TextBoxExtensions.EnsureNonNegativeIntegerInput);
            ClusterOpeningAutoSizeMarginTextBox.ControlInput(TextBoxExtensions.EnsureNonNegativeIntegerInput);
            // The fixed widths, heights and diameters for pipe, duct, cable tray and cluster
            // openings all take positive integers only.
            PipeOpeningOtherShapeFixWidthTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);
            PipeOpeningOtherShapesFixHeightTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);
            PipeOpeningCircleShapeFixDiameterTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);
            DuctOpeningAutoShapeFixWidthTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);
            DuctOpeningOtherShapesFixWidthTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);
            DuctOpeningAutoShapeFixHeightTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);
            DuctOpeningOtherShapesFixHeightTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);
            DuctOpeningAutoShapeFixDiameterTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);
            DuctOpeningCircleShapeFixDiameterTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);
            CableTrayOpeningOtherShapeFixWidthTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);
            CableTrayOpeningOtherShapesFixHeightTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);
            CableTrayOpeningCircleShapeFixDiameterTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);
            ClusterOpeningOtherShapesFixWidthTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);
            ClusterOpeningOtherShapesFixHeightTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);
            ClusterOpeningCircleShapeFixDiameterTextBox.ControlInput(TextBoxExtensions.EnsurePositiveIntegerInput);

            // A box that gets a filter above but is left out of this array would not have its text
            // pushed by the mouse handlers.
            TextBoxesToBeUpdateExplicit = new[]
                                          {
                                              AutoSizeRoundingResolutionTextBox,
                                              PipeOpeningAutoSizeMarginTextBox, DuctOpeningAutoSizeMarginTextBox, CableTrayOpeningAutoSizeMarginTextBox, ClusterOpeningAutoSizeMarginTextBox,
                                              PipeOpeningOtherShapeFixWidthTextBox, PipeOpeningOtherShapesFixHeightTextBox, PipeOpeningCircleShapeFixDiameterTextBox, DuctOpeningAutoShapeFixWidthTextBox,
                                              DuctOpeningOtherShapesFixWidthTextBox, DuctOpeningAutoShapeFixHeightTextBox, DuctOpeningOtherShapesFixHeightTextBox, DuctOpeningAutoShapeFixDiameterTextBox,
                                              DuctOpeningCircleShapeFixDiameterTextBox, CableTrayOpeningOtherShapeFixWidthTextBox, CableTrayOpeningOtherShapesFixHeightTextBox,
                                              CableTrayOpeningCircleShapeFixDiameterTextBox, ClusterOpeningOtherShapesFixWidthTextBox, ClusterOpeningOtherShapesFixHeightTextBox, ClusterOpeningCircleShapeFixDiameterTextBox
                                          };
        }

        /// <summary>
        /// Leaving the view commits any pending text, so a value typed just before the pointer
        /// moves away still reaches the view model.
        /// </summary>
        private void OpeningView_MouseLeave(object sender, MouseEventArgs e)
        {
            TextBoxExtensions.BatchUpdateSourceExplicit(TextBoxesToBeUpdateExplicit);
        }

        /// <summary>
        /// The switch button: picks go on in the other model (host or link), keeping the selection.
        /// </summary>
        private void SwitchSelectionModeButton_Click(object sender, RoutedEventArgs e)
        {
            ((ViewModels.OpeningViewModel)ViewModel).OpeningUIConfig.SwitchSelectionMode();
        }

        /// <summary>
        /// PreviewMouseDown tunnels from the view down to the clicked element, so the text is
        /// committed before a child control such as a button handles the press.
        /// </summary>
        private void OpeningView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBoxExtensions.BatchUpdateSourceExplicit(TextBoxesToBeUpdateExplicit);
        }
    }
}
