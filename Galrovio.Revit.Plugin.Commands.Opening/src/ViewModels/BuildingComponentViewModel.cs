/*
 * Exposes a building component model for data binding. Each setter writes through to the model,
 * raises change notifications and then calls Config.Restart. DisplayName and DisplayRemark are
 * computed from BuildingComponent on every read, so they are never stored.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.ViewModels
{
    #region Using
    using Enums;

    using Braletor.Galrovio.Revit.Plugin.Interfaces;

    using Models;

    using Options;

    using Braletor.Galrovio.UI.Entities;


    #endregion
    public class BuildingComponentViewModel : ObservableObject
    {
         public BuildingComponentViewModel(BuildingComponentModel buildingComponentModel, IUIConfig<OpeningCommandOptions> config)
        {
            BuildingComponentModel = buildingComponentModel;
            Config = config;
        }

        private BuildingComponentModel BuildingComponentModel { get; }

        private IUIConfig<OpeningCommandOptions> Config { get; }

        public BuildingComponents BuildingComponent
        {
            get { return BuildingComponentModel.BuildingComponent; }
            set
            {
                BuildingComponentModel.BuildingComponent = value;
                // DisplayName and DisplayRemark depend on BuildingComponent, so without these two
                // notifications the bound labels would keep showing the old component.
                OnPropertyChanged("BuildingComponent");
                OnPropertyChanged("DisplayName");
                OnPropertyChanged("DisplayRemark");
                // Restart runs after the model already holds the new value, and on every set, even
                // when the value has not changed.
                Config.Restart();
            }
        }

        public string DisplayName => BuildingComponent.Name();

        public string DisplayRemark => BuildingComponent.Remark();

        public bool IsEnabled
        {
            get
            {
                return BuildingComponentModel.IsEnabled;
            }
            set
            {
                BuildingComponentModel.IsEnabled = value;
                OnPropertyChanged("IsEnabled");
                Config.Restart();
            }
        }
    }
}
