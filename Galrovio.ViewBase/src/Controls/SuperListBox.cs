/*
 * Extends ListBox with rubber-band rectangle selection, drag-and-drop of the selected items, and a
 * three-state select-all property. The preview mouse handlers run a small state machine. A left
 * press either starts an item drag (when an item was hit) or starts a rectangle. Moving the
 * pointer then updates the rectangle or the drag images. Releasing the button ends either mode,
 * and an item drag runs a blocking DoDragDrop. The drag rectangle, item highlight, drag images and
 * count label are adorners in the layer found above AdornerTarget, or above the control itself.
 * The Loaded handler creates the rectangle and highlight that the mouse handlers use.
 * OnSelectionChanged mirrors the selection count into IsAllSelected, and a flag stops that
 * property's callback from changing the selection again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Braletor.Galrovio.Tools.Windows;
using Braletor.Galrovio.UI.Entities;
using Braletor.Galrovio.UI.Extensions;
using Braletor.Galrovio.UI.Services;

namespace Braletor.Galrovio.UI.Controls
{
    /// <summary>
    /// PickUpModifierKey switches between two click models. When a key is set, a plain click
    /// replaces the selection and a click holding exactly that key toggles one item. When it is
    /// None, every click on an item toggles that item.
    /// </summary>
    public class SuperListBox : ListBox
    {
        public static readonly DependencyProperty AdornerTargetProperty =
            DependencyProperty.Register("AdornerTarget"
                , typeof(Visual)
                , typeof(SuperListBox)
                , new PropertyMetadata(null,
                    (o, e) =>
                    {
                        // Clearing the cached layer makes the next AdornerLayer access look up the
                        // layer again from the new target.
                        var source = o as SuperListBox;

                        if (source is not null)
                        {
                            source._adornerLayer = null;
                        }
                    }));


        /// <summary>
        /// Defaults to true. When false, the StartDraggingItems and IsDraggingItems getters return
        /// false whatever their fields hold, so no item drag starts.
        /// </summary>
        public static readonly DependencyProperty CanDragProperty =
            DependencyProperty.Register("CanDrag"
                , typeof(bool)
                , typeof(SuperListBox)
                , new PropertyMetadata(true));


        /// <summary>
        /// Read-only from outside. The SelectionMode callback writes it, and it is false only in
        /// Single mode.
        /// </summary>
        public static readonly DependencyPropertyKey CanSelectAllProperty =
            DependencyProperty.RegisterReadOnly("CanSelectAll"
                , typeof(bool)
                , typeof(SuperListBox)
                , new PropertyMetadata(true));


        public static readonly DependencyProperty DragAdornerTemplateProperty =
            DependencyProperty.Register(nameof(DragAdornerTemplate)
                , typeof(DataTemplate)
                , typeof(SuperListBox)
            );

        /// <summary>
        /// Holds a snapshot of the selection taken when an item is pressed. It is the
        /// "DraggingContents" payload passed to DoDragDrop and the list passed to
        /// DropService.CanDropOn.
        /// </summary>
        public static readonly DependencyProperty DraggingItemsProperty =
            DependencyProperty.Register(nameof(DraggingItems)
                , typeof(List<object>)
                , typeof(SuperListBox)
                , new FrameworkPropertyMetadata()
                { BindsTwoWayByDefault = true });

        /// <summary>
        /// True means every item is selected, false means none, and null means some. Outside writes
        /// are turned into SelectAll or UnselectAll by the callback.
        /// </summary>
        public static readonly DependencyProperty IsAllSelectedProperty =
            DependencyProperty.Register(nameof(IsAllSelected)
                , typeof(bool?)
                , typeof(SuperListBox)
                , new FrameworkPropertyMetadata(false, (o, e) =>
                {
                    if (o is SuperListBox source)
                    {
                        // This flag is true only while OnSelectionChanged writes the property to
                        // mirror the selection, so those writes do not select or unselect
                        // anything.
                        if (source.IsNotExecutingSelectAllButtonCommand)
                        {
                            return;
                        }

                        if (source.SelectionMode == SelectionMode.Single)
                        {
                            return;
                        }

                        var value = e.NewValue as bool?;
                        var oldValue = e.OldValue as bool?;

                        // True selects all, and a change from false to null also selects all.
                        // Every other case unselects: false, or null reached from true or from
                        // null.
                        if ((value.HasValue && value.Value) || (!value.HasValue && oldValue.HasValue && !oldValue.Value))
                        {
                            source.SelectAll();
                        }
                        else
                        {
                            // When a pick-up key is set, unselecting happens only if neither that
                            // key nor Shift is held at that moment.
                            if (source.PickUpModifierKey != ModifierKeys.None)
                            {
                                if ((Keyboard.Modifiers & source.PickUpModifierKey) == ModifierKeys.None
                                    && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.None)
                                {
                                    source.UnselectAll();
                                }
                            }
                            else
                            {
                                source.UnselectAll();
                            }
                        }
                    }
                })
                {
                    BindsTwoWayByDefault = true
                });

        public static readonly DependencyProperty PickUpModifierKeyProperty =
            DependencyProperty.Register(nameof(PickUpModifierKey)
                , typeof(ModifierKeys)
                , typeof(SuperListBox)
                , new PropertyMetadata(ModifierKeys.Control));

        public static readonly DependencyProperty StrategyProperty =
            DependencyProperty.Register(nameof(Strategy)
                , typeof(SelectionStrategy)
                , typeof(SuperListBox)
                , new PropertyMetadata(SelectionStrategy.Mixing, (o, e) =>
                {
                    if (o is SuperListBox target)
                    {
                        // Strategy is the public setting. The private SelectionStrategy is the
                        // working value, and a Mixing drag overwrites it with Containing or
                        // Intersecting.
                        target.SelectionStrategy = (SelectionStrategy)e.NewValue;
                    }
                }));

        /// <summary>
        /// Cache behind the AdornerLayer property. It stays null until first use and is reset when
        /// AdornerTarget changes.
        /// </summary>
        private AdornerLayer _adornerLayer;

        private bool _isDraggingItems;

        private bool _isDraggingRectangle;

        private bool _startDraggingItems;

        static SuperListBox()
        {
            // Overrides the default to Extended for this type. The callback runs only on changes,
            // so at the default CanSelectAll keeps its own default of true.
            SelectionModeProperty.OverrideMetadata(typeof(SuperListBox),
                new FrameworkPropertyMetadata(SelectionMode.Extended,
                  (o, e) =>
                  {
                      if (o is SuperListBox source)
                      {
                          source.CanSelectAll = (SelectionMode)e.NewValue != SelectionMode.Single;
                      }
                  }));
        }

        public SuperListBox()
        {
            // The rectangle and highlight adorners are built once, in the first Loaded event.
            Loaded += SuperListBox_Loaded;
        }

        public Visual AdornerTarget
        {
            get => (Visual)GetValue(AdornerTargetProperty);
            set => SetValue(AdornerTargetProperty, value);
        }

        public bool CanDrag
        {
            get => (bool)GetValue(CanDragProperty);
            set => SetValue(CanDragProperty, value);
        }

        public bool CanSelectAll
        {
            get => (bool)GetValue(CanSelectAllProperty.DependencyProperty);
            protected set => SetValue(CanSelectAllProperty, value);
        }

        public DataTemplate DragAdornerTemplate
        {
            get => (DataTemplate)GetValue(DragAdornerTemplateProperty);
            set => SetValue(DragAdornerTemplateProperty, value);
        }

        public List<object> DraggingItems
        {
            get => (List<object>)GetValue(DraggingItemsProperty);
            set => SetValue(DraggingItemsProperty, value);
        }

        public bool? IsAllSelected
        {
            get => GetValue(IsAllSelectedProperty) as bool?;
            set => SetValue(IsAllSelectedProperty, value);
        }

        public ModifierKeys PickUpModifierKey
        {
            get => (ModifierKeys)GetValue(PickUpModifierKeyProperty);
            set => SetValue(PickUpModifierKeyProperty, value);
        }

        public SelectionStrategy Strategy
        {
            get => (SelectionStrategy)GetValue(StrategyProperty);
            set => SetValue(StrategyProperty, value);
        }

        /// <summary>
        /// AdornerLayer.GetAdornerLayer returns null when no layer exists above the visual, so each
        /// caller checks for null first.
        /// </summary>
        private AdornerLayer AdornerLayer => _adornerLayer ?? (_adornerLayer = AdornerLayer.GetAdornerLayer(AdornerTarget ?? this));

        /// <summary>
        /// Minimum gap between selection updates while a rectangle is being dragged.
        /// </summary>
        private TimeSpan ApplySelectionInterval { get; } = TimeSpan.FromMilliseconds(20);

        /// <summary>
        /// Distance in pixels. Moving further than this on either axis starts an item drag, and a
        /// rectangle under this on both axes counts as a bare click.
        /// </summary>
        private double Tolerance { get; } = 1;

        /// <summary>
        /// Data item under the pointer at the last drag-over. ClearItemsAdorners uses it to send
        /// the drag images toward the drop target.
        /// </summary>
        private object DroppingItem { get; set; }

        private bool IsDraggingItems
        {
            get => CanDrag && _isDraggingItems;
            set => _isDraggingItems = value;
        }

        private bool IsDraggingRectangle
        {
            // Rectangle selection is off in Single mode, whatever the field holds.
            get => SelectionMode != SelectionMode.Single && _isDraggingRectangle;
            set => _isDraggingRectangle = value;
        }

        /// <summary>
        /// While true, OnSelectionChanged skips the base handling but still syncs IsAllSelected.
        /// This lets a batch of selection edits raise base handling only once.
        /// </summary>
        private bool IsUpdatingSelectedItems { get; set; } = false;

        private bool IsNotExecutingSelectAllButtonCommand { get; set; }

        /// <summary>
        /// One adorner per selected, realized container. It is null when no drag images exist and
        /// is filled on the first mouse move after an item press.
        /// </summary>
        private ControlAdorner[] ItemAdorners { get; set; }

        private DateTime LastApplyTime { get; set; }

        private MoveItemsLabel MoveLabel { get; set; }

        private ControlAdorner MoveLabelAdorner { get; set; }

        private DragRectangle Rectangle { get; set; }

        private SelectionMask SelectionMask { get; set; }

        private SelectionStrategy SelectionStrategy { get; set; }

        private bool StartDraggingItems
        {
            get => CanDrag && _startDraggingItems;
            set => _startDraggingItems = value;
        }

        /// <summary>
        /// Press position relative to the control. It is reset to (-1, -1) on release, and
        /// UpdateDragRectangle clamps any value into the control's bounds.
        /// </summary>
        private Point StartPoint { get; set; }

        /// <summary>
        /// The control's item containers are SuperListBoxItem instances.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride() => new SuperListBoxItem();

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // Only the pick-up-key mode clears the selection when the items change.
            if (PickUpModifierKey != ModifierKeys.None)
            {
                UnselectAll();
            }

            // Keeps keyboard focus on the list itself when focus was somewhere inside it before
            // the change.
            if (IsKeyboardFocusWithin)
            {
                Focus();
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Only single clicks run this logic; double clicks pass through untouched.
            if (e.ClickCount == 1)
            {
                // Presses on a scroll bar are ignored, so dragging the thumb does not start a
                // rectangle or a drag.
                if (DependencyObjectExtensions.FindParent<ScrollBar>(e.OriginalSource as DependencyObject) is not null)
                {
                    return;
                }

                // Uses the container that holds the clicked element. If there is none, it takes
                // the first realized container whose render size strictly contains the stored
                // StartPoint translated into that container's coordinates.
                var clickingItem = ContainerFromElement(e.OriginalSource as DependencyObject) as ListBoxItem
                                   ?? Items.OfType<object>()
                                       .Select(obj => (ListBoxItem)ItemContainerGenerator.ContainerFromItem(obj))
                                       .Where(item => item != null)
                                       .Where(item =>
                                       {
                                           var size = item.RenderSize;
                                           var point = TranslatePoint(StartPoint, item);

                                           return point.X > 0 && point.X < size.Width
                                                  && point.Y > 0 && point.Y < size.Height;
                                       })
                                       .FirstOrDefault();

                if (PickUpModifierKey != ModifierKeys.None)
                {
                    // A plain click, with neither the pick-up key nor Shift held.
                    if ((Keyboard.Modifiers & PickUpModifierKey) == ModifierKeys.None
                        && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.None)
                    {
                        StartPoint = e.GetPosition(this);

                        if (clickingItem is not null)
                        {
                            // AddToSelection keeps a multi-selection that already contains the
                            // item, so the whole group can be dragged. Otherwise the selection is
                            // replaced by this item.
                            AddToSelection(clickingItem.DataContext);

                            RefreshDraggingItems();

                            StartDraggingItems = true;
                            IsDraggingRectangle = false;
                        }
                        else
                        {
                            // A press on empty space starts a rectangle and clears the selection
                            // first.
                            StartDraggingItems = false;
                            IsDraggingRectangle = true;

                            ClearSelection();
                        }

                        // The item drag and the rectangle are exclusive. The visuals of the mode
                        // not chosen are hidden or removed.
                        if (StartDraggingItems)
                        {
                            HideDragRectangle();

                            CreateMoveLabel();
                        }

                        if (IsDraggingRectangle)
                        {
                            ClearItemsAdorners();
                            ClearMoveLabel();
                        }
                    }
                    else if (Keyboard.Modifiers == PickUpModifierKey)
                    {
                        if (clickingItem is not null)
                        {
                            // Toggles the item. All(...) is true only when no selected object is
                            // the same reference as the item's DataContext, so an unselected item
                            // becomes selected and a selected one is deselected.
                            clickingItem.IsSelected = SelectedItems.OfType<object>().All(i => i != clickingItem.DataContext);
                        }
                    }
                }
                else
                {
                    // In None mode a press on an item toggles it and arms a drag. A press on empty
                    // space starts a rectangle without clearing the current selection.
                    StartPoint = e.GetPosition(this);

                    if (clickingItem is not null)
                    {
                        clickingItem.IsSelected = SelectedItems.OfType<object>().All(i => i != clickingItem.DataContext);

                        RefreshDraggingItems();

                        StartDraggingItems = true;
                        IsDraggingRectangle = false;
                    }
                    else
                    {
                        StartDraggingItems = false;
                        IsDraggingRectangle = true;
                    }

                    if (StartDraggingItems)
                    {
                        HideDragRectangle();

                        CreateMoveLabel();
                    }

                    if (IsDraggingRectangle)
                    {
                        ClearItemsAdorners();
                        ClearMoveLabel();
                    }
                }
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                // When PickUpModifierKey is None the first test always passes, so only Shift
                // blocks the release handling.
                if ((Keyboard.Modifiers & PickUpModifierKey) == ModifierKeys.None
                    && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.None)
                {
                    if (StartDraggingItems)
                    {
                        ClearMoveLabel();
                        ClearItemsAdorners();
                        HideSelectionMask();

                        StartDraggingItems = false;

                        if (IsDraggingItems)
                        {
                            // The blocking DoDragDrop call runs while this timer calls
                            // MouseApi.MoveDelta(1, 1) every 100 ms on a thread-pool thread.
                            var timer = new Timer(
                                (state) => { MouseApi.MoveDelta(1, 1); },
                                null, 100, 100);

                            // DoDragDrop returns only when the drag-and-drop operation ends.
                            // DraggingItems is passed under the "DraggingContents" format.
                            DragDrop.DoDragDrop(e.Source as DependencyObject, new DataObject("DraggingContents", DraggingItems), DragDropEffects.Move);

                            // A due time of 0 with period -1 fires the callback once more at once
                            // and stops the repeats.
                            timer.Change(0, -1);

                            IsDraggingItems = false;
                        }
                    }

                    // Finishes the rectangle at the release point and applies the selection a last
                    // time, without the throttle.
                    if (IsDraggingRectangle)
                    {
                        HideDragRectangle();
                        UpdateDragRectangle(e.GetPosition(this));
                        ApplyDragSelectionRect();

                        IsDraggingRectangle = false;
                    }

                    // Sentinel value marking that no press is in progress.
                    StartPoint = new Point(-1, -1);
                }
            }
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var point = e.GetPosition(this);

                if (IsDraggingRectangle)
                {
                    ShowDragRectangle();
                    UpdateDragRectangle(point);

                    // The throttle limits selection updates during a rectangle drag. With move
                    // events every 5 ms, about every fourth event applies the rectangle.
                    if (DateTime.Now - LastApplyTime > ApplySelectionInterval)
                    {
                        ApplyDragSelectionRect();

                        LastApplyTime = DateTime.Now;
                    }
                }

                if (StartDraggingItems)
                {
                    // The drag images are built on the first move after an item press. They start
                    // hidden.
                    if (ItemAdorners is null)
                    {
                        CreateItemsAdorner();
                    }

                    // The drag becomes real once the pointer leaves StartPoint by more than
                    // Tolerance on an axis. For example, from (10,10) to (11.5,10) gives dx = 1.5
                    // > 1. After that, visible images keep it going even if the pointer comes back
                    // near the start.
                    if (ItemAdorners.Any(adorner => adorner.Visibility == Visibility.Visible)
                        || (Math.Abs(point.X - StartPoint.X) > Tolerance || Math.Abs(point.Y - StartPoint.Y) > Tolerance))
                    {
                        IsDraggingItems = true;

                        ShowItemsAdorner(point);

                        ShowMoveLabel(point);
                    }

                    // Runs on every move while armed, so the drop-target highlight follows the
                    // pointer before the drag threshold is crossed.
                    ApplyDragItemsOver(point);
                }
            }
            else
            {
                // A move with the button already released ends any drag or rectangle the same way
                // the button-up handler does. This covers releases the control did not see.
                if (StartDraggingItems)
                {
                    ClearMoveLabel();
                    ClearItemsAdorners();
                    HideSelectionMask();

                    StartDraggingItems = false;

                    if (IsDraggingItems)
                    {
                        var timer = new Timer(
                            (state) => { MouseApi.MoveDelta(1, 1); },
                            null, 100, 100);

                        DragDrop.DoDragDrop(e.Source as DependencyObject, new DataObject("DraggingContents", DraggingItems), DragDropEffects.Move);

                        timer.Change(0, -1);

                        IsDraggingItems = false;
                    }
                }

                if (IsDraggingRectangle)
                {
                    HideDragRectangle();
                    UpdateDragRectangle(e.GetPosition(this));
                    ApplyDragSelectionRect();

                    IsDraggingRectangle = false;
                }

                StartPoint = new Point(-1, -1);
            }
        }

        /// <summary>
        /// In pick-up-key mode a right press acts on the selection like a plain left click, and
        /// empty space clears it. In None mode it only selects the hit item, and empty space leaves
        /// the selection alone.
        /// </summary>
        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            var point = e.GetPosition(this);

            // The same hit test as the left press, but it uses the current pointer position.
            var clickingItem = ContainerFromElement(e.OriginalSource as DependencyObject) as ListBoxItem
                               ?? Items.OfType<object>()
                                   .Select(obj => (ListBoxItem)ItemContainerGenerator.ContainerFromItem(obj))
                                   .Where(item => item != null)
                                   .Where(item =>
                                   {
                                       var size = item.RenderSize;
                                       var p = TranslatePoint(point, item);

                                       return p.X > 0 && p.X < size.Width
                                              && p.Y > 0 && p.Y < size.Height;
                                   })
                                   .FirstOrDefault();

            if (clickingItem is not null)
            {
                if (PickUpModifierKey != ModifierKeys.None)
                {
                    AddToSelection(clickingItem.DataContext);
                }
                else
                {
                    clickingItem.IsSelected = true;
                }
            }
            else
            {
                if (PickUpModifierKey != ModifierKeys.None)
                {
                    ClearSelection();
                }
            }
        }

        /// <summary>
        /// Base handling is skipped during batch edits by UpdateSelectedItems and AddToSelection.
        /// IsAllSelected is synced on every call.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (!IsUpdatingSelectedItems)
            {
                base.OnSelectionChanged(e);
            }

            // No items or no selection gives false, everything selected gives true, and anything
            // between gives null. Each write happens only on a change, under the guard flag.
            if (Items.Count == 0 || SelectedItems.Count == 0)
            {
                if (IsAllSelected != false)
                {
                    IsNotExecutingSelectAllButtonCommand = true;
                    IsAllSelected = false;
                    IsNotExecutingSelectAllButtonCommand = false;
                }
            }
            else if (Items.Count == SelectedItems.Count)
            {
                if (IsAllSelected != true)
                {
                    IsNotExecutingSelectAllButtonCommand = true;
                    IsAllSelected = true;
                    IsNotExecutingSelectAllButtonCommand = false;
                }
            }
            else if (IsAllSelected is not null)
            {
                IsNotExecutingSelectAllButtonCommand = true;
                IsAllSelected = null;
                IsNotExecutingSelectAllButtonCommand = false;
            }

            // Any selection change closes the context menu, if one is set.
            CloseContextMenu();
        }

        /// <summary>
        /// If obj is already selected, nothing changes. Otherwise the selection becomes just obj.
        /// For example, with {A, B} selected, B leaves {A, B} and C gives {C}. The clear runs with
        /// base handling suppressed, so only the add raises it.
        /// </summary>
        private void AddToSelection(object obj)
        {
            if (SelectionMode == SelectionMode.Single)
            {
                SelectedItem = obj;
            }
            else
            {
                if (!SelectedItems.Contains(obj))
                {
                    IsUpdatingSelectedItems = true;
                    SelectedItems.Clear();
                    IsUpdatingSelectedItems = false;
                }

                // The count is zero only after the clear above, so obj is never added twice.
                if (SelectedItems.Count == 0)
                {
                    SelectedItems.Add(obj);
                }
            }
        }

        /// <summary>
        /// Finds the first realized container whose bounds, in this control's coordinates, contain
        /// the pointer. The lambda inside Where also moves and shows the highlight. Because
        /// FirstOrDefault stops at the first match, only that match is highlighted.
        /// </summary>
        private void ApplyDragItemsOver(Point mousePoint)
        {
            var target = Items.OfType<object>()
                            .Select(obj => (ListBoxItem)ItemContainerGenerator.ContainerFromItem(obj))
                            .Where(item => item != null)
                            .Where(item =>
                            {
                                var point = item.TranslatePoint(new Point(0, 0), this);

                                var rect = new Rect(point.X, point.Y, item.ActualWidth, item.ActualHeight);

                                var isContained = rect.Contains(mousePoint);
                                if (isContained)
                                {
                                    UpdateSelectionMask(rect);

                                    ShowSelectionMask();
                                }


                                return isContained;
                            })
                            .FirstOrDefault();


            // With no item under the pointer, the highlight is hidden and the label's target text
            // is cleared.
            if (target is null)
            {
                HideSelectionMask();

                UpdateMoveLabel(null);
            }
            else
            {
                // When DropService rejects the target, the label's target text is left as it was.
                if (DropService.CanDropOn(target, DraggingItems))
                {
                    UpdateMoveLabel(target.DataContext.ToString());
                }
            }


            // Recorded so ClearItemsAdorners can send the images to this item if the drag ends
            // here.
            DroppingItem = target?.DataContext;
        }

        private void ApplyDragSelectionRect()
        {
            // The rectangle has already been clamped and normalized by UpdateDragRectangle.
            var rect = Rectangle.Rectangle;

            // Press and release without moving gives a 0×0 rectangle. In pick-up-key mode that is
            // a click on empty space, so the selection is cleared.
            if (rect.Width < Tolerance && rect.Height < Tolerance
                                       && PickUpModifierKey != ModifierKeys.None)
            {
                ClearSelection();
                return;
            }

            // Collects the data of each realized container that passes the current strategy test.
            // Unrealized items are never selected by the rectangle.
            var selectedItems = Items.OfType<object>()
                .Select(obj => (ListBoxItem)ItemContainerGenerator.ContainerFromItem(obj))
                .Where(item => item != null)
                .Select(item =>
                {
                    var point = item.TranslatePoint(new Point(0, 0), this);

                    var rect2 = new Rect(point.X, point.Y, item.ActualWidth, item.ActualHeight);

                    // Containing needs the whole item inside the rectangle. Intersecting needs any
                    // overlap. Mixing has already been resolved into one of these two in
                    // UpdateDragRectangle.
                    if ((SelectionStrategy == SelectionStrategy.Containing && rect.Contains(rect2))
                        || (SelectionStrategy == SelectionStrategy.Intersecting && rect.IntersectsWith(rect2)))
                    {
                        return item.DataContext;
                    }

                    return null;
                })
                .Where(item => item is not null)
                .ToArray();


            // Pick-up-key mode always replaces the selection with the hits, even when there are
            // none. None mode replaces it only when something was hit, so a rectangle over empty
            // space keeps the selection.
            if (PickUpModifierKey != ModifierKeys.None)
            {
                UpdateSelectedItems(selectedItems);
            }
            else
            {
                if (selectedItems.Any())
                {
                    UpdateSelectedItems(selectedItems);
                }
            }
        }

        /// <summary>
        /// Before the rollback, each drag image's Location is set to the drop item's top-left, if
        /// the drop item is unselected and DropService accepts it. Each image is then rolled back
        /// and its adorner removed when the rollback completes. Because ItemAdorners is cleared at
        /// once, the closures keep their own reference to the array.
        /// </summary>
        private void ClearItemsAdorners()
        {
            // The sweep below removes only adorners created at or before this moment, so adorners
            // made later by a new drag survive.
            var time = DateTime.Now;

            var adorners = ItemAdorners;

            if (DroppingItem is not null && !SelectedItems.Contains(DroppingItem))
            {
                var listBoxItem = (ListBoxItem)ItemContainerGenerator.ContainerFromItem(DroppingItem);

                if (DropService.CanDropOn(listBoxItem, DraggingItems))
                {
                    adorners?.ToList().ForEach(adorner =>
                    {
                        ((FrameworkElementImage)adorner.Child).Location =
                            listBoxItem.TranslatePoint(new Point(0, 0), this);
                    });
                }
            }

            if (AdornerLayer is not null)
            {
                adorners?.ToList().ForEach(adorner =>
                {
                    ((FrameworkElementImage)adorner.Child).RollBack(() =>
                    {
                        AdornerLayer.Remove(adorner);

                        // When every image has detached, any leftover ControlAdorners on this
                        // control are swept away. The rectangle, the highlight and the move label
                        // are kept.
                        if (adorners.All(a => ((FrameworkElementImage)a.Child).Detached))
                        {
                            AdornerLayer.GetAdorners(this)?.Where(a => a is ControlAdorner).Cast<ControlAdorner>().Where(a => a.CreateTime <= time)
                                .Where(a => !a.Child.Equals(Rectangle))
                                .Where(a => !a.Child.Equals(SelectionMask))
                                .Where(a => !a.Child.Equals(MoveLabel))
                                .ToList().ForEach(a => AdornerLayer.Remove(a));
                        }
                    });
                });
            }

            ItemAdorners = null;
        }

        private void ClearMoveLabel()
        {
            // The move label adorner is removed and its child detached. The MoveLabel object
            // itself stays assigned until the next press replaces it.
            if (AdornerLayer is not { } layer)
            {
                return;
            }

            if (MoveLabelAdorner is null)
            {
                return;
            }

            layer.Remove(MoveLabelAdorner);

            MoveLabelAdorner.Child = null;
        }

        private void ClearSelection()
        {
            // Single mode clears through SelectedItem; the other modes clear the SelectedItems
            // collection.
            if (SelectionMode == SelectionMode.Single)
            {
                SelectedItem = null;
            }
            else
            {
                SelectedItems.Clear();
            }
        }

        private void CloseContextMenu()
        {
            if (ContextMenu is not null)
            {
                ContextMenu.IsOpen = false;
            }
        }

        private void CreateItemsAdorner()
        {
            if (AdornerLayer is null)
            {
                return;
            }

            // For each selected, realized container, builds an off-tree ListBoxItem copy with the
            // same data, content, template selector and style, so the drag image looks like the
            // item.
            var adorners = SelectedItems.OfType<object>()
                .Select(ItemContainerGenerator.ContainerFromItem)
                .Cast<ListBoxItem>()
                .Where(item => item != null)
                .Select(item =>
                {
                    var temp = new ListBoxItem
                    {
                        DataContext = item.DataContext,
                        Content = item.Content,
                        ContentTemplateSelector = ItemTemplateSelector,
                        Style = ItemContainerStyleSelector?.SelectStyle(item.DataContext, item) ?? ItemContainerStyle
                    };

                    var bounds = item.BoundsRelativeTo(this);

                    // The image bounds grow by the item's margins. For example, a 100×20 item with
                    // a margin of 2 on each side gives 104×24.
                    bounds.Height += +item.Margin.Top + item.Margin.Bottom;
                    bounds.Width += item.Margin.Left + item.Margin.Right;

                    temp.Arrange(bounds);

                    // Each copy is wrapped in a FrameworkElementImage at the item's current
                    // position. The adorner is hidden and not hit-testable until ShowItemsAdorner
                    // runs.
                    return new ControlAdorner(this)
                    {
                        Child = new FrameworkElementImage
                        {
                            DataContext = item.DataContext,
                            Element = temp,
                            Location = item.TranslatePoint(new Point(0, 0), this),
                            IsHitTestVisible = false
                        },
                        Visibility = Visibility.Hidden,
                        IsHitTestVisible = false
                    };
                })
                .ToArray();

            ItemAdorners = adorners;

            // Turning off hit testing on the whole layer keeps the adorners from intercepting the
            // pointer during the drag.
            AdornerLayer.IsHitTestVisible = false;

            adorners.ToList()
                .ForEach(adorner =>
                    {
                        // Z-index 100 places the drag images above the other adorners added
                        // without a z-index.
                        Panel.SetZIndex(adorner, 100);
                        AdornerLayer.Add(adorner);
                    }
                );
        }
        private void CreateMoveLabel()
        {
            if (AdornerLayer is not { } layer)
            {
                return;
            }

            // A fresh label is made on every item press. It stays hidden until the drag threshold
            // is crossed.
            MoveLabel = new MoveItemsLabel
            { Visibility = Visibility.Hidden };

            MoveLabelAdorner = new ControlAdorner(this)
            {
                Child = MoveLabel
            };

            layer.Add(MoveLabelAdorner);
        }

        private void HideDragRectangle()
        {
            Rectangle.Visibility = Visibility.Hidden;
        }

        private void HideSelectionMask()
        {
            SelectionMask.Visibility = Visibility.Hidden;
        }

        private void RefreshDraggingItems()
        {
            // Takes a new list each time, so later selection changes do not alter the payload of a
            // drag in progress.
            if (SelectionMode == SelectionMode.Single)
            {
                DraggingItems = new List<object> { SelectedItem };
            }
            else
            {
                DraggingItems = SelectedItems.OfType<object>().ToList();
            }
        }

        private void ShowDragRectangle()
        {
            Rectangle.Visibility = Visibility.Visible;
        }

        private void ShowItemsAdorner(Point mousePosition)
        {
            // Shows every image and passes the pointer position to each one.
            ItemAdorners.ToList()
                .ForEach(adorner =>
                {
                    adorner.Visibility = Visibility.Visible;
                    ((FrameworkElementImage)adorner.Child).MousePosition = mousePosition;
                });
        }
        private void ShowMoveLabel(Point mousePosition)
        {
            MoveLabel.Visibility = Visibility.Visible;
            // The count shown is the live SelectedItems count, not the size of DraggingItems.
            MoveLabel.ItemsCount = SelectedItems.Count;

            MoveLabel.MousePosition = mousePosition;
        }

        private void ShowSelectionMask()
        {
            SelectionMask.Visibility = Visibility.Visible;
        }

        private void SuperListBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The rectangle and highlight are created even when no adorner layer exists. The show
            // and hide calls in the mouse handlers depend on them being set.
            if ((sender as ListBox) is not { } listBox)
            {
                return;
            }

            Rectangle = new DragRectangle
            {
                Visibility = Visibility.Hidden,
                Strategy = SelectionStrategy
            };

            SelectionMask = new SelectionMask
            {
                Visibility = Visibility.Hidden
            };

            if (AdornerLayer is not null)
            {
                AdornerLayer.IsHitTestVisible = false;

                AdornerLayer.Add(new ControlAdorner(listBox) { Child = SelectionMask });
                AdornerLayer.Add(new ControlAdorner(listBox) { Child = Rectangle });
            }

            // Unsubscribing stops a later Loaded, for example after the control is re-parented,
            // from adding duplicate adorners.
            listBox.Loaded -= SuperListBox_Loaded;
        }

        /// <summary>
        /// Clamps both corners into 0..ActualWidth and 0..ActualHeight, then normalizes them into a
        /// rectangle with non-negative size. For example, on a 200×80 control, start (50,40) and
        /// pointer (-10,100) give end (0,80), which makes the rect x=0, y=40, w=50, h=40.
        /// </summary>
        private void UpdateDragRectangle(Point mousePosition)
        {
            var start = StartPoint;
            var end = mousePosition;

            if (ActualWidth < start.X)
            {
                start.X = ActualWidth;
            }

            if (0 > start.X)
            {
                start.X = 0;
            }

            if (ActualHeight < start.Y)
            {
                start.Y = ActualHeight;
            }

            if (0 > start.Y)
            {
                start.Y = 0;
            }

            if (ActualWidth < end.X)
            {
                end.X = ActualWidth;
            }

            if (0 > end.X)
            {
                end.X = 0;
            }

            if (ActualHeight < end.Y)
            {
                end.Y = ActualHeight;
            }

            if (0 > end.Y)
            {
                end.Y = 0;
            }

            double x, y, width, height;

            if (end.X < start.X)
            {
                x = end.X;
                width = start.X - end.X;
            }
            else
            {
                x = start.X;
                width = end.X - start.X;
            }

            if (end.Y < start.Y)
            {
                y = end.Y;
                height = start.Y - end.Y;
            }
            else
            {
                y = start.Y;
                height = end.Y - start.Y;
            }

            Rectangle.Rectangle = new Rect(x, y, width, height);

            // Mixing resolves on every update. Dragging rightward selects by Containing and
            // leftward by Intersecting, so the example above uses Intersecting. The rectangle
            // visual gets the same strategy.
            if (Strategy == SelectionStrategy.Mixing)
            {
                SelectionStrategy = start.X < end.X ? SelectionStrategy.Containing : SelectionStrategy.Intersecting;

                Rectangle.Strategy = SelectionStrategy;
            }
        }

        private void UpdateMoveLabel(string target)
        {
            MoveLabel.Target = target;
        }

        /// <summary>
        /// Does nothing when the new set has the same count and adds no new item. Otherwise it
        /// clears and re-adds all but the last item with base handling suppressed. The last item is
        /// added with the flag off, so the batch raises base handling once. An empty array clears
        /// under the flag and adds nothing.
        /// </summary>
        private void UpdateSelectedItems(params object[] items)
        {
            if (SelectionMode == SelectionMode.Single)
            {
                SelectedItem = items.FirstOrDefault();
            }
            else
            {
                if (items.Length != SelectedItems.Count
                    || items.Except(SelectedItems.OfType<object>()).Any())
                {
                    IsUpdatingSelectedItems = true;

                    SelectedItems.Clear();
                    for (var i = 0; i < items.Length - 1; i++)
                    {
                        SelectedItems.Add(items[i]);
                    }

                    IsUpdatingSelectedItems = false;

                    if (items.LastOrDefault() is { } last)
                    {
                        SelectedItems.Add(last);
                    }
                }
            }
        }

        private void UpdateSelectionMask(Rect rect)
        {
            // Positions the highlight over the container bounds found in ApplyDragItemsOver.
            SelectionMask.Rectangle = rect;
        }
    }
}
