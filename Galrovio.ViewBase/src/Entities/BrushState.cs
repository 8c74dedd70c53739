using System.Windows.Media;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.Entities
{
    /// <summary>
    /// Brushes of a control's states: one brush for all states unless a state is set apart.
    /// </summary>
    public class BrushState : IUIState<Brush>
    {
        private Brush _disabled;

        public BrushState(Brush brush)
        {
            Normal = brush;
            Active = brush;
        }

        public Brush Normal { get; }

        public Brush Active { get; }

        public Brush Disabled
        {
            get { return _disabled ?? Normal; }
            set { _disabled = value; }
        }
    }
}
