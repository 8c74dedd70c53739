/*
 * A ListBox that adds an item minimum width and an item margin as dependency properties. Item
 * templates can bind to them for switch-style text entries.
 */
using System.Windows;
using System.Windows.Controls;

namespace Braletor.Galrovio.Revit.Plugin.Controls
{
    public class SwitchTextListBox : ListBox
    {
        #region Dependency Properties
        /// <summary>
        /// Defaults to 1 unless a style or binding supplies another value.
        /// </summary>
        public static readonly DependencyProperty ItemMinWidthProperty =
            DependencyProperty.Register(nameof(ItemMinWidth), typeof(int), typeof(SwitchTextListBox), new PropertyMetadata(1));
       
        /// <summary>
        /// Defaults to a zero Thickness, so items have no margin unless one is set.
        /// </summary>
        public static readonly DependencyProperty ItemMarginProperty =
            DependencyProperty.Register(nameof(ItemMargin), typeof(Thickness), typeof(SwitchTextListBox), new PropertyMetadata(default(Thickness)));
        #endregion

        #region Dependency Properties CLR Accesors
        public int ItemMinWidth
        {
            get { return (int)GetValue(ItemMinWidthProperty); }
            set { SetValue(ItemMinWidthProperty, value); }
        }

        public Thickness ItemMargin
        {
            get { return (Thickness)GetValue(ItemMarginProperty); }
            set { SetValue(ItemMarginProperty, value); }
        }
        #endregion
    }
}
