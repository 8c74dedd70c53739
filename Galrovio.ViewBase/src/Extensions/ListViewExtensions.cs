/*
 * Finds the ScrollViewer and the ItemsPresenter inside a ListView's template by walking its visual
 * tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Braletor.Galrovio.UI.Extensions
{
    static class ListViewExtensions
    {
        internal static ItemsPresenter GetItemsPresenter(this ListView listView)
        {
            return listView.GetScrollViewer()?.Content as ItemsPresenter;
        }

        internal static ScrollViewer GetScrollViewer(this ListView listView)
        {
            // Expects the first visual child to be a Decorator wrapping the ScrollViewer; any
            // other shape yields null.
            return (VisualTreeHelper.GetChild(listView, 0) as Decorator)?.Child as ScrollViewer;
        }
    }
}
