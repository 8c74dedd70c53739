/*
 * Exposes one SupportedPlateModel as a checkbox. Unlike the other item view models, it maps the
 * check state to the model's IsEnabled rather than IsSelected, and each toggle calls Restart on
 * the shared config.
 */
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Models;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.Revit.Plugin.ViewModels;

namespace Braletor.Galrovio.Revit.Plugin.Commands.ViewModels
{
    public class SupportedPlateViewModel : CheckableItemViewModel
    {
        public SupportedPlateViewModel(SupportedPlateModel supportedPlateModel, IUIConfig<BeamFollowPlateCommandOptions> config)
        {
            SupportedPlateModel = supportedPlateModel;
            Config = config;
        }
        public override string DisplayText
        {
            get { return SupportedPlateModel.SupportedPlate.AsString(); }
            // The value is thrown away; the setter exists only to raise a DisplayText change.
            set { OnPropertyChanged(nameof(DisplayText)); }
        }
        public override bool IsChecked
        {
            get { return SupportedPlateModel.IsEnabled; }
            set
            {
                SupportedPlateModel.IsEnabled = value;
                OnPropertyChanged(nameof(IsChecked));
                // Runs on every set, including re-assigning the current value.
                Config.Restart();
            }
        }
        private IUIConfig<BeamFollowPlateCommandOptions> Config { get; }
        private SupportedPlateModel SupportedPlateModel { get; }
    }
}
