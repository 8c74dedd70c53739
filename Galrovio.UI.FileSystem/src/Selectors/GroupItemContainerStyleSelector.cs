using System.Windows;
using System.Windows.Controls;
using Braletor.Galrovio.UI.Extensions;

namespace Braletor.Galrovio.UI.FileSystem.Selectors
{
    /// <summary>
    /// Provides container styles for grouped list items, with distinct styles for first, last,
    /// and only elements within a group.
    /// </summary>
    /// <seealso cref="System.Windows.Controls.StyleSelector" />
    internal class GroupItemContainerStyleSelector
        : StyleSelector
    {
        /// <summary>
        /// Gets or sets the style used for the first element in the group.
        /// </summary>
        /// <value>
        /// The <see cref="Style" /> to apply to the first element.
        /// </value>
        public Style FirstElementStyle { get; set; }

        /// <summary>
        /// Gets or sets the style used for the last element in the group.
        /// </summary>
        /// <value>
        /// The <see cref="Style" /> to apply to the last element.
        /// </value>
        public Style LastElementStyle { get; set; }

        /// <summary>
        /// Gets or sets the style used for normal elements in the group (not first or last).
        /// </summary>
        /// <value>
        /// The <see cref="Style" /> to apply to the normal element.
        /// </value>
        public Style NormalElementStyle { get; set; }

        /// <summary>
        /// Gets or sets the style used when the group contains only one element.
        /// </summary>
        /// <value>
        /// The <see cref="Style" /> to apply when there is one element.
        /// </value>
        public Style OnlyElementStyle { get; set; }

        /// <summary>
        /// Selects the appropriate style for the container based on its position in the parent collection.
        /// </summary>
        /// <param name="item">The item for which to select a style.</param>
        /// <param name="container">The container to which the style will be applied.</param>
        /// <returns>
        /// The <see cref="Style" /> to be applied to the given container, according to its position within the group.
        /// </returns>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // This assumes the container sits inside a ListBox. If no ListBox parent is found, the
            // next line throws.
            var list = container.FindParent<ListBox>();
            if (list.Items.Count == 1)
            {
                return OnlyElementStyle;
            }

            // IndexOf finds the first equal item, so duplicate or equal items all take the
            // position of the first one. For example, with 3 items, index 0 gets First, index 2
            // gets Last and index 1 gets Normal.
            var index = list.Items.IndexOf(item);
            if (index == 0)
            {
                return FirstElementStyle;
            }

            if (index == list.Items.Count - 1)
            {
                return LastElementStyle;
            }

            return NormalElementStyle;
        }
    }
}
