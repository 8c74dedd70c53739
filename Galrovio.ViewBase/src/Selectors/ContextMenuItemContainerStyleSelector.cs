/*
 * Chooses a context menu item's container style. A SeparatorEntity data item gets
 * DataSeparatorStyle, a Separator control gets SeparatorStyle, and every other item gets
 * NormalItemStyle.
 */
using System.Windows;
using System.Windows.Controls;
using Braletor.Galrovio.UI.Entities;

namespace Braletor.Galrovio.UI.Selectors
{
    internal class ContextMenuItemContainerStyleSelector : StyleSelector
    {
        public Style DataSeparatorStyle { get; set; }

        public Style NormalItemStyle { get; set; }

        public Style SeparatorStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is SeparatorEntity)
                return DataSeparatorStyle;
            if (item is Separator)
                return SeparatorStyle;
            return NormalItemStyle;
        }
    }
}
