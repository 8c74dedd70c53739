/*
 * Adapts one BeamPlateAlignModel to a checkbox. The check state reads and writes the model's
 * IsSelected, and every change calls Restart on the shared config.
 */
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Models;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.Revit.Plugin.ViewModels;

namespace Braletor.Galrovio.Revit.Plugin.Commands.ViewModels
{
    public class BeamPlateAlignViewModel : CheckableItemViewModel
    {
        public BeamPlateAlignViewModel(BeamPlateAlignModel beamPlateAlignModel, IUIConfig<BeamFollowPlateCommandOptions> config)
        {
            BeamPlateAlignModel = beamPlateAlignModel;
            Config = config;
        }
        public override string DisplayText
        {
            get { return BeamPlateAlignModel.BeamPlateAlign.AsString(); }
            // The assigned value is discarded; setting only raises a change notification, so the
            // binding re-reads the enum text.
            set { OnPropertyChanged(nameof(DisplayText)); }
        }
        public override bool IsChecked
        {
            get { return BeamPlateAlignModel.IsSelected; }
            set
            {
                BeamPlateAlignModel.IsSelected = value;
                OnPropertyChanged(nameof(IsChecked));
                // Called after the model is updated, and on every assignment, even when the value
                // is unchanged.
                Config.Restart();
            }
        }
        private BeamPlateAlignModel BeamPlateAlignModel { get; }
        private IUIConfig<BeamFollowPlateCommandOptions> Config { get; }
    }
}
