/*
 * A ListBox that exposes minimum width, margin and item-type settings for its item templates. It
 * makes all RadioButton descendants behave as one exclusive group. On Loaded it collects the radio
 * buttons once and subscribes to their Checked events. When one becomes checked, every other
 * collected radio button that is checked gets unchecked. The descendant lists are filled lazily
 * and kept, so buttons that appear after the first lookup are never added to the group.
 */
using Braletor.Galrovio.UI.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Braletor.Galrovio.Revit.Plugin.Controls
{
    public class CheckableItemListBox : ListBox
    {
        public CheckableItemListBox()
        {
            // The handlers can only be attached once the visual tree exists, which is why the
            // wiring waits for Loaded.
            Loaded += CheckableItemListBox_Loaded;
        }

        #region Dependency Properties
        /// <summary>
        /// Defaults to 1 when no value is set.
        /// </summary>
        public static readonly DependencyProperty ItemMinWidthProperty =
            DependencyProperty.Register(nameof(ItemMinWidth), typeof(int), typeof(CheckableItemListBox), new PropertyMetadata(1));

        public static readonly DependencyProperty ItemMarginProperty =
            DependencyProperty.Register(nameof(ItemMargin), typeof(Thickness), typeof(CheckableItemListBox), new PropertyMetadata(default(Thickness)));

        /// <summary>
        /// Registered without metadata, so its default is the enum's default value.
        /// </summary>
        public static readonly DependencyProperty ItemTypeProperty =
            DependencyProperty.Register(nameof(ItemType), typeof(CheckableItemTypes), typeof(CheckableItemListBox));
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

        public CheckableItemTypes ItemType
        {
            get { return (CheckableItemTypes)GetValue(ItemTypeProperty); }
            set { SetValue(ItemTypeProperty, value); }
        }
        #endregion

        #region Children
        private List<CheckBox> _checkBoxDescendants;
        /// <summary>
        /// Fetched on first use and cached; a later change of items does not refresh it.
        /// </summary>
        private List<CheckBox> CheckBoxDescendants =>
            _checkBoxDescendants ?? (_checkBoxDescendants = this.GetDescendants<CheckBox>()?.ToList());

        private List<RadioButton> _radioButtonDescendants;
        private List<RadioButton> RadioButtonDescendants =>
            _radioButtonDescendants ?? (_radioButtonDescendants = this.GetDescendants<RadioButton>()?.ToList());

        #endregion


        #region Event Handlers
        private void CheckableItemListBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again, for example after the control is re-added to a tree, and each
            // time adds another subscription to the same cached buttons.
            RadioButtonDescendants.ForEach(rb => rb.Checked += Rb_Checked);
        }

        private void Rb_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton rbSource)
            {
                RadioButtonDescendants.ForEach(rb =>
                {
                    // Equals here is reference identity, so only the button that raised the event
                    // is skipped.
                    if (!rb.Equals(rbSource))
                    {
                        // A null IsChecked (indeterminate) counts as unchecked and is left alone.
                        if (rb.IsChecked ?? false)
                        {
                            rb.IsChecked = false;
                        }
                    }
                });
            }
        }

        #endregion
    }
}
