/*
 * Gives a ListBoxItem's 1-based position within its owning ListBox as a string, such as "3" for
 * the third container.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Braletor.Galrovio.UI.Converters
{
    public class ListBoxItemIndexConverter : IValueConverter
    {
        public object Convert(object value, Type TargetType, object parameter, CultureInfo culture)
        {
            // The value must be the ListBoxItem container itself, owned by a ListBox; if the
            // generator cannot find the container, IndexFromContainer yields -1 and the result is
            // "0".
            var item = (ListBoxItem)value;
            var owner = ItemsControl.ItemsControlFromItemContainer(item) as ListBox;
            return (owner.ItemContainerGenerator.IndexFromContainer(item) + 1).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
