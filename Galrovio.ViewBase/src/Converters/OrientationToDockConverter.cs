/*
 * Maps an Orientation to the Dock value configured for it, for use in WPF bindings.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Braletor.Galrovio.UI.Converters
{
    public class OrientationToDockConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any non-Orientation value falls through to HorizontalDock, which defaults to
            // Dock.Left, the first Dock member, while VerticalDock defaults to Dock.Top.
            switch (value)
            {
                case Orientation.Horizontal:
                    return HorizontalDock;
                case Orientation.Vertical:
                    return VerticalDock;
            }

            return HorizontalDock;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always yields Horizontal, whatever Dock value comes back.
            return Orientation.Horizontal;
        }

        public Dock HorizontalDock { get; set; }
        public Dock VerticalDock { get; set; } = Dock.Top;
    }
}
