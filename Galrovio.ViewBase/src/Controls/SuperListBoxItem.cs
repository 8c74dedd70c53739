/*
 * A list box item whose left mouse press skips the base ListBoxItem handling and leaves the event
 * unhandled.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Braletor.Galrovio.UI.Controls
{
    internal class SuperListBoxItem : ListBoxItem
    {
        public SuperListBoxItem()
        {
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // The base method is not called, and the event stays unhandled, so it keeps routing to
            // ancestors.
            e.Handled = false;
        }
    }
}
