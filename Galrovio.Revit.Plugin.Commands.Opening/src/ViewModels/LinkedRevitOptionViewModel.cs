/*
 * Keeps a LinkedRevitOptionModel in step with the UI. The IsEnabled setter writes the model's
 * flag, puts the linked model name back to its default when the flag is turned off, tells the
 * owning OpeningViewModel, and then restarts the config. When an opening UI config is supplied,
 * its LinkedModelSelected event writes the chosen name into the same model.
 */
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Models;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.UI.Entities;

namespace Braletor.Galrovio.Revit.Plugin.Commands.ViewModels
{
    public class LinkedRevitOptionViewModel : ObservableObject
    {
        public LinkedRevitOptionViewModel(OpeningViewModel openingViewModel,
            LinkedRevitOptionModel linkedRevitOptionModel,
            IUIConfig<OpeningCommandOptions> config = null,
            IOpeningUIConfig openingUIConfig = null)
        {
            OpeningViewModel = openingViewModel;
            Config = config;
            OpeningUIConfig = openingUIConfig;
            LinkedRevitOptionModel = linkedRevitOptionModel;

            if (OpeningUIConfig != null)
            {
                // The handler does not check IsEnabled, so a selection made through this event
                // updates the model's name even while the option is turned off.
                OpeningUIConfig.LinkedModelSelected += OpeningUIConfig_LinkedModelSelected;
            }
        }

        public OpeningViewModel OpeningViewModel { get; }

        private IUIConfig<OpeningCommandOptions> Config { get; }

        private LinkedRevitOptionModel LinkedRevitOptionModel { get; }

        private IOpeningUIConfig OpeningUIConfig { get; }

        public bool IsEnabled
        {
            get => LinkedRevitOptionModel.IsEnabled;
            set
            {
                LinkedRevitOptionModel.IsEnabled = value;

                if (!value)
                {
                    //关联模型设为否时，关联模型构件选名称选项复原为选择主模型
                    LinkedRevitOptionModel.LinkedRevitName = "主模型";
                }

                // The name is reset before the notification, and OpeningViewModel is told only
                // after both steps, so its re-check sees the final flag and the final name
                // together.
                OnPropertyChanged(nameof(IsEnabled));

                //可能影响cad链接的过滤，重新判断cad链接
                OpeningViewModel.OnLinkedRevitOptionModelChanged();

                Config.Restart();
            }
        }

        private void OpeningUIConfig_LinkedModelSelected(object sender, string e)
        {
            // Only the model changes here, and no PropertyChanged is raised, because this view
            // model exposes no name property of its own.
            LinkedRevitOptionModel.LinkedRevitName = e;
        }
    }
}
