/*
 * Wraps one SelectionModeModel as a checkable list item. Its label comes from the SelectMode enum
 * text and its state lives in the model's IsSelected flag, so the options object stays the single
 * place that holds the choice.
 */
using Braletor.Galrovio.Revit.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Models;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.Revit.Plugin.ViewModels;

namespace Braletor.Galrovio.Revit.Plugin.Commands.ViewModels
{
    public class SelectionModeViewModel : CheckableItemViewModel
    {
        public SelectionModeViewModel(SelectionModeModel selectionModeModel, IUIConfig<BeamFollowPlateCommandOptions> config)
        {
            SelectionModeModel = selectionModeModel;
            Config = config;
        }
        public override string DisplayText
        {
            get { return SelectionModeModel.SelectMode.AsString(); }
            // Ignores the incoming value and only signals that DisplayText changed.
            set { OnPropertyChanged(nameof(DisplayText)); }
        }
        public override bool IsChecked
        {
            get { return SelectionModeModel.IsSelected; }
            set
            {
                SelectionModeModel.IsSelected = value;
                OnPropertyChanged(nameof(IsChecked));
                // Runs after the notification, so the model already holds the new value when
                // Restart is called.
                Config.Restart();
            }
        }
        private IUIConfig<BeamFollowPlateCommandOptions> Config { get; }
        private SelectionModeModel SelectionModeModel { get; }
    }
}
