using System.Windows;
using System.Windows.Controls;
using Braletor.Galrovio.UI.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Selectors
{
    /// <summary>
    /// Provides templates for operation items displayed inside the file system control.
    /// It distinguishes normal operations from those containing subitems (drop-down operations).
    /// </summary>
    /// <seealso cref="System.Windows.Controls.DataTemplateSelector" />
    internal class OperationItemDataTemplateSelector
        : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the template used for operations with subitems (drop-down style operations).
        /// </summary>
        public DataTemplate DropDownTemplate { get; set; }

        /// <summary>
        /// Gets or sets the template used for regular operations without subitems.
        /// </summary>
        public DataTemplate NormalTemplate { get; set; }

        /// <summary>
        /// Selects the data template based on the nature of the given item.
        /// </summary>
        /// <param name="item">The item to evaluate.</param>
        /// <param name="container">The container in which the template will be applied.</param>
        /// <returns>The <see cref="DataTemplate"/> to render the operation item.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // An empty but non-null SubItems array still selects the drop-down template. Only null
            // selects the normal template.
            if (item is OperationEntity operation)
            {
                if (operation.SubItems != null) return DropDownTemplate;
                return NormalTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
