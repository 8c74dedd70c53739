using System.Windows;
using System.Windows.Controls;
using Braletor.Galrovio.UI.FileSystem.ViewModels;

namespace Braletor.Galrovio.UI.FileSystem.Selectors
{
    /// <summary>
    /// Provides custom <see cref="DataTemplate"/>s for different types of file system items.
    /// This selector supports directory items, file items, and operation items in the file system UI.
    /// </summary>
    /// <seealso cref="System.Windows.Controls.DataTemplateSelector" />
    internal class FileSystemItemDataTemplateSelector
        : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the <see cref="DataTemplate"/> applied to <see cref="DirectoryItemViewModel"/> instances.
        /// </summary>
        public DataTemplate DirectoryItemDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="DataTemplate"/> applied to <see cref="FileItemViewModel"/> instances.
        /// </summary>
        public DataTemplate FileItemDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="DataTemplate"/> applied to <see cref="OperationItemViewModel"/> instances
        /// in the file system toolbar (e.g., command buttons).
        /// </summary>
        public DataTemplate OperationItemDataTemplate { get; set; }

        /// <summary>
        /// Selects the appropriate <see cref="DataTemplate" /> for a given item and container.
        /// </summary>
        /// <param name="item">The item to select a data template for.</param>
        /// <param name="container">The container to which the data template will be applied.</param>
        /// <returns>
        /// The selected <see cref="DataTemplate" />, which corresponds to the item type:
        /// <list type="bullet">
        /// <item><description><see cref="FileItemDataTemplate"/> for <see cref="FileItemViewModel"/></description></item>
        /// <item><description><see cref="DirectoryItemDataTemplate"/> for <see cref="DirectoryItemViewModel"/></description></item>
        /// <item><description><see cref="OperationItemDataTemplate"/> for <see cref="OperationItemViewModel"/></description></item>
        /// </list>
        /// Returns the default template otherwise.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            switch (item)
            {
                // Only these three view model types are mapped. A template property left unset
                // yields null for its type.
                case FileItemViewModel file:
                    return FileItemDataTemplate;
                case DirectoryItemViewModel directory:
                    return DirectoryItemDataTemplate;
                case OperationItemViewModel oper:
                    return OperationItemDataTemplate;
            }

            // Other items fall back to the base selector's default result.
            return base.SelectTemplate(item, container);
        }
    }
}
