using System.Windows;
using System.Windows.Controls;
using Braletor.Galrovio.UI.FileSystem.ViewModels;

namespace Braletor.Galrovio.UI.FileSystem.Selectors
{
    /// <summary>
    /// Provides custom styles for container elements based on the type of <see cref="FileSystemItemViewModelBase"/>.
    /// This selector supports distinct styles for files, directories, and operations in the file system UI.
    /// </summary>
    /// <seealso cref="System.Windows.Controls.StyleSelector" />
    internal class FileSystemItemContainerStyleSelector
        : StyleSelector
    {
        /// <summary>
        /// Gets or sets the style applied to directory items (<see cref="DirectoryItemViewModel"/>).
        /// </summary>
        public Style DirectoryStyle { get; set; }

        /// <summary>
        /// Gets or sets the style applied to file items (<see cref="FileItemViewModel"/>).
        /// </summary>
        public Style FileStyle { get; set; }

        /// <summary>
        /// Gets or sets the style applied to operation items (<see cref="OperationItemViewModel"/>),
        /// such as toolbar or action buttons within the file system interface.
        /// </summary>
        public Style OperationStyle { get; set; }

        /// <summary>
        /// Selects the appropriate <see cref="Style" /> for a given item and container.
        /// </summary>
        /// <param name="item">The item for which to select a style (typically a <see cref="FileSystemItemViewModelBase"/> subclass).</param>
        /// <param name="container">The container to which the style will be applied.</param>
        /// <returns>
        /// The <see cref="Style" /> corresponding to the type of item:
        /// <list type="bullet">
        /// <item><description><see cref="FileStyle"/> for <see cref="FileItemViewModel"/></description></item>
        /// <item><description><see cref="DirectoryStyle"/> for <see cref="DirectoryItemViewModel"/></description></item>
        /// <item><description><see cref="OperationStyle"/> for <see cref="OperationItemViewModel"/></description></item>
        /// </list>
        /// Returns the default style from the base class otherwise.
        /// </returns>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            switch (item)
            {
                // Each view model type maps to its own style property. A property left unset
                // yields null, and WPF then applies no style to that container.
                case FileItemViewModel file:
                    return FileStyle;
                case DirectoryItemViewModel directory:
                    return DirectoryStyle;
                case OperationItemViewModel oper:
                    return OperationStyle;
            }

            // Unmatched items fall back to the base selector, which yields no style.
            return base.SelectStyle(item, container);
        }
    }
}
