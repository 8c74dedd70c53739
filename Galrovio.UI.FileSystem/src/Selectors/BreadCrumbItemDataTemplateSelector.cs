using System.Windows;
using System.Windows.Controls;
using Braletor.Galrovio.UI.FileSystem.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Selectors
{
    /// <summary>
    /// A selector that provides the appropriate data template for breadcrumb items and separator items.
    /// </summary>
    /// <seealso cref="System.Windows.Controls.DataTemplateSelector" />
    internal class BreadCrumbItemDataTemplateSelector
        : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the data template for breadcrumb items.
        /// </summary>
        public DataTemplate BreadCrumbDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template for separator items in the breadcrumb.
        /// </summary>
        public DataTemplate SeparatorDataTemplate { get; set; }

        /// <summary>
        /// Selects the data template based on the item type.
        /// </summary>
        /// <param name="item">The item for which to select a template.</param>
        /// <param name="container">The target container in which the template will be applied.</param>
        /// <returns>
        /// The appropriate <see cref="System.Windows.DataTemplate" /> based on item type.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Separators get their own template. Every other object, including null, falls back to
            // the breadcrumb template.
            if (item is SeparatorDirectoryItem) return SeparatorDataTemplate;
            return BreadCrumbDataTemplate;
        }
    }
}
