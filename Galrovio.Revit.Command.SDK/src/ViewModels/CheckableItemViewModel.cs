/*
 * Abstract bindable item with a caption and a checked state.
 */
using Braletor.Galrovio.UI.Entities;

namespace Braletor.Galrovio.Revit.Plugin.ViewModels
{
    public abstract class CheckableItemViewModel : ObservableObject
    {
        public abstract string DisplayText { get; set; }

        public abstract bool IsChecked { get; set; }
    }
}
