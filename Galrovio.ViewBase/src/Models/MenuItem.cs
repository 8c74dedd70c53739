/*
 * Plain data for one menu entry: its text, icons for the normal, active and disabled states, an
 * optional command and nested sub-entries.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

namespace Braletor.Galrovio.UI.Models
{
    public class MenuItem
    {
        public ICommand Command { get; set; }

        public ImageSource IconNormal { get; set; }

        public ImageSource IconActive { get; set; }

        public ImageSource IconDisabled { get; set; }

        public List<MenuItem> SubMenu { get; set; }

        public string Text { get; set; }
    }
}
