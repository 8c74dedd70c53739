/*
 * Tracks a selection flag for view-model items and notifies listeners when it flips. Setting
 * IsSelected to a new value raises property-changed for IsSelected and IsNotSelected, then the
 * SelectionChanged event, then the OnSelectionChanged hook that subclasses can override.
 */
using Braletor.Galrovio.UI.Commands;
using Braletor.Galrovio.UI.Interfaces;
using System;
using System.Windows.Input;

namespace Braletor.Galrovio.UI.Entities
{
    public abstract class SelectableObject : ObservableObject, ISelectable
    {
        private bool _canSelect;

        private bool _isSelected;

        protected SelectableObject()
        {
            // The command ignores its parameter and toggles IsSelected, so each execution goes
            // through the setter and its notifications.
            SelectCommand = new DelegateCommand(_ => IsSelected = !IsSelected);
        }

        public bool CanSelect
        {
            get
            {
                return _canSelect;
            }
            set
            {
                _canSelect = value;
                OnPropertyChanged();
            }
        }

        public bool IsNotSelected => !IsSelected;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Returning on an unchanged value keeps listeners quiet, so setting true twice
                // raises the events only once.
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
                OnPropertyChanged(nameof(IsNotSelected));
                SelectionChanged?.Invoke(this, EventArgs.Empty);
                OnSelectionChanged();
            }
        }

        public ICommand SelectCommand { get; protected set; }

        public event EventHandler SelectionChanged;

        protected virtual void OnSelectionChanged()
        {
        }
    }
}
