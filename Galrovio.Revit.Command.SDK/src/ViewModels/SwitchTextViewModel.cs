/*
 * Bindable pair of a text and an on/off flag. The constructor sets the fields directly, so no
 * change notifications fire during construction.
 */
using Braletor.Galrovio.UI.Entities;

namespace Braletor.Galrovio.Revit.Plugin.ViewModels
{
    public class SwitchTextViewModel : ObservableObject
    {  
        private bool _switchOn;
        private string _text;

        public SwitchTextViewModel(string text, bool switchOn = false)
        {
            _text = text;
            _switchOn = switchOn;
        }

        public bool SwitchOn
        {
            get
            {
                return _switchOn;
            }
            set
            {
                // Every assignment raises PropertyChanged, even when the value is unchanged.
                _switchOn = value;
                OnPropertyChanged(nameof(SwitchOn));
            }

        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // Same rule as SwitchOn: notification fires on every set.
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }
    }
}
