/*
 * Attached properties that extend a ListBox. CanSelect copies a flag onto each ISelectable item,
 * and PageSize adds or removes a SizeChanged handler. MonitorSelection and SelectedItems together
 * give a two-way bindable list of the selected items: with MonitorSelection on, each selection
 * change writes a new list into SelectedItems. When SelectedItems is set from outside, its
 * callback rewrites the ListBox selection only if the two differ. The static IsUpdatingTarget flag
 * keeps that rewrite from echoing back into SelectedItems.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Braletor.Galrovio.Tools.Collection;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.DependencyProperties
{
    public class ListBoxProperty
    {
        /// <summary>
        ///     是否可选（多选时可在this处统一绑定，而不必在选项中一一绑定）
        /// </summary>
        public static DependencyProperty CanSelectProperty =
            DependencyProperty.RegisterAttached("CanSelect", typeof (bool), typeof (ListBoxProperty),
                new PropertyMetadata(true, CanSelectChanged));

        /// <summary>
        /// WPF calls this only when the value changes, so with the default of true the items are
        /// first touched when CanSelect turns false. Each item yielded as ISelectable from the
        /// source collection then gets the new value.
        /// </summary>
        private static void CanSelectChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is ListBox))
                return;

            (sender as ListBox).Items.SourceCollection.AsEnumerable<ISelectable>().ToList()
                .ForEach(selectable => selectable.CanSelect = (bool) e.NewValue);
        }

        /// <summary>
        ///     分页尺寸
        /// </summary>
        public static readonly DependencyProperty PageSizeProperty = DependencyProperty.RegisterAttached("PageSize",
            typeof (int), typeof (ListBoxProperty), new FrameworkPropertyMetadata(-1,
                (o, e) =>
                {
                    if (o is ListBox)
                    {
                        var listBox = (o as ListBox);
                        // Any value except the default of -1 subscribes the handler. Removing it
                        // first keeps a single subscription when the size changes again, for
                        // example from 20 to 50. Setting -1 unsubscribes.
                        if (e.NewValue is int && ((int) (e.NewValue)) != -1)
                        {
                            listBox.SizeChanged -= ListBox_SizeChanged;
                            listBox.SizeChanged += ListBox_SizeChanged;
                        }
                        else
                        {
                            listBox.SizeChanged -= ListBox_SizeChanged;
                        }
                    }
                }) {BindsTwoWayByDefault = true});

        /// <summary>
        ///     监听Listbox的SelectItems适配多选绑定
        /// </summary>
        public static readonly DependencyProperty MonitorSelectionProperty =
            DependencyProperty.RegisterAttached("MonitorSelection", typeof (bool), typeof (ListBoxProperty),
                new PropertyMetadata(false,
                    (o, e) =>
                    {
                        if (o is ListBox)
                        {
                            var listBox = (o as ListBox);
                            // WPF calls back only on a real change, so true and false alternate
                            // here and the handler is attached at most once.
                            if (e.NewValue is bool && (bool) (e.NewValue))
                                listBox.SelectionChanged += ListBox_SelectionChanged;
                            else
                                listBox.SelectionChanged -= ListBox_SelectionChanged;
                        }
                    }));

        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.RegisterAttached(
            "SelectedItems", typeof (List<object>), typeof (ListBoxProperty), new FrameworkPropertyMetadata(

                SelectedItems_PropertyChangedCallback) {BindsTwoWayByDefault = true});

        public static bool GetCanSelect(DependencyObject obj)
        {
            return (bool) obj.GetValue(CanSelectProperty);
        }

        public static void SetCanSelect(DependencyObject obj, bool value)
        {
            obj.SetValue(CanSelectProperty, value);
        }

        public static bool GetMonitorSelection(DependencyObject obj)
        {
            return (bool) obj.GetValue(MonitorSelectionProperty);
        }

        public static void SetMonitorSelection(DependencyObject obj, bool value)
        {
            obj.SetValue(MonitorSelectionProperty, value);
        }

        public static int GetPageSize(DependencyObject obj)
        {
            return (int) obj.GetValue(PageSizeProperty);
        }

        public static void SetPageSize(DependencyObject obj, int value)
        {
            obj.SetValue(PageSizeProperty, value);
        }

        private static void SelectedItems_PropertyChangedCallback(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is ListBox))
                return;

            var listBox = obj as ListBox;

            var newSelectedItems = e.NewValue as List<object>;

            // oldWasNull is true when the incoming list is null or empty. newIsNull is true when
            // the ListBox currently has nothing selected.
            var oldWasNull = newSelectedItems?.Any() != true;

            var oldSelectedItems = listBox.SelectedItems?.OfType<object>().ToList();
            var newIsNull = oldSelectedItems?.Any() != true;

            // Not both empty.
            if (!(oldWasNull && newIsNull))
            {
                // When exactly one side is empty, the selection is rewritten at once, which also
                // keeps the Any scans below off a null list. For example, an incoming null with A
                // selected clears the selection, and an incoming [A] with nothing selected selects
                // A.
                if (oldWasNull ^ newIsNull)
                {
                    RefreshListBoxSelection(listBox, newSelectedItems);
                    return;
                }

                // Items match by == on object, which is reference equality. Order is ignored:
                // incoming [B, A] against selected [A, B] finds nothing in or out, so the
                // selection is left alone. This is the case when ListBox_SelectionChanged has just
                // pushed the same items back.
                var itemsIn = newSelectedItems.Any(
                    newItem =>
                        !oldSelectedItems.Any(
                            oldItem => oldItem == newItem));

                var itemsOut = oldSelectedItems.Any(
                    oldItem =>
                        !newSelectedItems.Any(
                            newItem => oldItem == newItem));

                if (itemsIn || itemsOut)
                {
                    RefreshListBoxSelection(listBox, newSelectedItems);
                }
            }
        }

        public static IEnumerable<object> GetSelectedItems(DependencyObject obj)
        {
            return (IEnumerable<object>) obj.GetValue(SelectedItemsProperty);
        }

        public static void SetSelectedItems(DependencyObject obj, IEnumerable<object> value)
        {
            obj.SetValue(SelectedItemsProperty, value);
        }

        /// <summary>
        /// The flag is static, so every ListBox using these properties shares it. SelectionChanged
        /// skips its write-back while RefreshListBoxSelection holds it true.
        /// </summary>
        private static bool IsUpdatingTarget { get; set; }

        private static void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listBox = sender as ListBox;
            if (listBox != null)
            {
                if (!IsUpdatingTarget)
                {
                    // A new List is created each time, so the property value differs by reference
                    // and the two-way binding sees it.
                    SetSelectedItems(listBox, listBox.SelectedItems.OfType<object>().ToList());
                }
            }
        }

        private static void ListBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private static void RefreshListBoxSelection(ListBox listBox, List<object> newSelectedItems)
        {
            IsUpdatingTarget = true;
            // Clear and each Add raise SelectionChanged while the flag is set, and the finally
            // block resets the flag even if an Add throws.
            try
            {
                listBox?.SelectedItems?.Clear();
                newSelectedItems?.ForEach(item => listBox?.SelectedItems?.Add(item));
            }
            finally
            {
                IsUpdatingTarget = false;
            }
        }
    }
}
