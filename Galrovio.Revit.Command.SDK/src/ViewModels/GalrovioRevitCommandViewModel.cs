/*
 * Base view model that holds the UI config it is constructed with. The config stays fixed for the
 * view model's lifetime.
 */
using Braletor.Galrovio.UI.Entities;
using Braletor.Galrovio.Revit.Plugin.Interfaces;

namespace Braletor.Galrovio.Revit.Plugin.ViewModels
{
    public abstract class GalrovioRevitCommandViewModel<T> : ObservableObject
    {
        protected GalrovioRevitCommandViewModel(IUIConfig<T> config)
        {
            Config = config;
        }

        public IUIConfig<T> Config { get; }
    }
}
