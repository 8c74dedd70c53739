/*
 * Exposes one MEPCurveTypeModel to the UI. Both setters write straight into the model, raise
 * change notifications, and restart the config when one was given. DisplayName is computed from
 * MEPCurveType on every read, so the MEPCurveType setter raises DisplayName as well.
 */
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Models;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.UI.Entities;

namespace Braletor.Galrovio.Revit.Plugin.Commands.ViewModels
{
    public class MEPCurveTypeViewModel : ObservableObject
    {
        public MEPCurveTypeViewModel(
            MEPCurveTypeModel mepCurveTypeModel, 
            IUIConfig<OpeningCommandOptions> config)
        {
            MEPCurveTypeModel = mepCurveTypeModel;
            Config = config;
        }

        private IUIConfig<OpeningCommandOptions> Config { get; }

        private MEPCurveTypeModel MEPCurveTypeModel { get; }

        public string DisplayName => MEPCurveType.Name();

        public bool IsEnabled
        {
            get => MEPCurveTypeModel.IsEnabled;
            set
            {
                MEPCurveTypeModel.IsEnabled = value;

                OnPropertyChanged(nameof(IsEnabled));

                // Config is null-checked here. Without a config, only the model and the
                // notifications change.
                Config?.Restart();
            }
        }

        public MEPCurveTypes MEPCurveType
        {
            get => MEPCurveTypeModel.MEPCurveType;
            set
            {
                MEPCurveTypeModel.MEPCurveType = value;

                OnPropertyChanged(nameof(MEPCurveType));
                OnPropertyChanged(nameof(DisplayName));

                Config?.Restart();
            }
        }
    }
}
