using System.Windows.Media;

namespace Braletor.Galrovio.UI.Entities
{
    /// <summary>
    /// A colour written as "#RRGGBB" or "#AARRGGBB".
    /// </summary>
    public class HexColor
    {
        private readonly Color _color;

        public HexColor(string hex)
        {
            _color = (Color)ColorConverter.ConvertFromString(hex);
        }

        public Brush AsBrush()
        {
            var brush = new SolidColorBrush(_color);
            brush.Freeze();
            return brush;
        }
    }
}
