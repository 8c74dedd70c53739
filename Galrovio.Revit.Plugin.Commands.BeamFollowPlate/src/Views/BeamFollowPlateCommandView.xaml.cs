/*
 * Hosts the command window. The constructor builds the view model from the config, hands it to the
 * base window, loads the XAML and returns the view model to the caller as ICommandConfig.
 */
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.ViewModels;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Views;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Views
{
    public partial class BeamFollowPlateCommandView
        : GalrovioRevitCommandWindow<BeamFollowPlateCommandOptions>
    {
        public BeamFollowPlateCommandView(IUIConfig<BeamFollowPlateCommandOptions> config, out ICommandConfig commandConfig)
            : base(new BeamFollowPlateCommandViewModel(config))
        {
            this.InitializeComponent();
            commandConfig = ViewModel as ICommandConfig;
        }
    }
}
