using System.Windows.Media;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.Entities
{
    /// <summary>
    /// One toolbar, context-menu or bread-crumb action with its look per state, command,
    /// optional shortcut and sub-items (non-null sub-items make it a drop-down).
    /// </summary>
    public class OperationEntity : ObservableObject
    {
        private CommandEntity _command;
        private string _header;

        public string Name { get; set; }

        public string Header
        {
            get { return _header; }
            set
            {
                _header = value;
                OnPropertyChanged();
            }
        }

        public CommandEntity Command
        {
            get { return _command; }
            set
            {
                _command = value;
                OnPropertyChanged();
            }
        }

        public ShortcutEntity Shortcut { get; set; }

        public OperationEntity[] SubItems { get; set; }

        public IUIState<ImageSource> Icons { get; set; }

        public IUIState<Brush> Backgrounds { get; set; }

        public IUIState<Brush> BorderBrushes { get; set; }

        public double Width { get; set; } = double.NaN;

        public double Height { get; set; } = double.NaN;
    }
}
