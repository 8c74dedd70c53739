using System.Windows.Media;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.Entities
{
    /// <summary>
    /// Icons of a control's states.
    /// </summary>
    public class IconState : IUIState<ImageSource>
    {
        public ImageSource Normal { get; set; }

        public ImageSource Active { get; set; }

        public ImageSource Disabled { get; set; }
    }
}
