using System.Windows;
using System.Windows.Controls;
using Braletor.Galrovio.UI.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Selectors
{
    /// <summary>
    /// A custom style selector for context menu items.
    /// Selects different styles based on the type of the item provided.
    /// </summary>
    internal class ContextMenuItemContainerStyleSelector
        : StyleSelector
    {
        /// <summary>
        /// Gets or sets the style for separator that keeps IconTemplate.
        /// </summary>
        public Style DataSeparatorStyle { get; set; }

        /// <summary>
        /// Gets or sets the style for Normal items(without icons) in context menu.
        /// </summary>
        public Style NormalItemStyle { get; set; }

        /// <summary>
        /// Gets or sets the style for separator.
        /// </summary>
        public Style SeparatorStyle { get; set; }

        /// <summary>
        /// Selects the style to be used for a specific context menu item.
        /// </summary>
        /// <param name="item">The item to evaluate for selecting a style.</param>
        /// <param name="container">The container for the item, provided as a <see cref="DependencyObject"/>.</param>
        /// <returns>
        /// The <see cref="Style"/> for the provided item. Returns the NormalItemStyle of the selector if
        /// the item doesn't match any specific types in the method.
        /// </returns>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // The data separator is tested first, so a SeparatorEntity never receives the plain
            // separator style. Anything that is not a separator gets NormalItemStyle.
            if (item is SeparatorEntity) return DataSeparatorStyle;
            if (item is Separator) return SeparatorStyle;
            return NormalItemStyle;
        }
    }
}
