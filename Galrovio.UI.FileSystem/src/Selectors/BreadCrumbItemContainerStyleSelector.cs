using System.Windows;
using System.Windows.Controls;
using Braletor.Galrovio.UI.FileSystem.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Selectors
{
    /// <summary>
    /// A selector that provides the appropriate style for breadcrumb items and separator items.
    /// </summary>
    /// <seealso cref="System.Windows.Controls.StyleSelector" />
    internal class BreadCrumbItemContainerStyleSelector
        : StyleSelector
    {
        /// <summary>
        /// Gets or sets the style for breadcrumb items.
        /// </summary>
        public Style BreadCrumbStyle { get; set; }

        /// <summary>
        /// Gets or sets the style for separator items in the breadcrumb.
        /// </summary>
        public Style SeparatorStyle { get; set; }

        /// <summary>
        /// Selects the style based on the item type.
        /// </summary>
        /// <param name="item">The item for which to select a style.</param>
        /// <param name="container">The target container in which the style will be applied.</param>
        /// <returns>
        /// The appropriate <see cref="System.Windows.Style" /> based on the item type.
        /// </returns>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Separator entries get their own style. Every other item, including null, gets the
            // breadcrumb style.
            return item is SeparatorDirectoryItem
                ? SeparatorStyle
                : BreadCrumbStyle;
        }
    }
}
