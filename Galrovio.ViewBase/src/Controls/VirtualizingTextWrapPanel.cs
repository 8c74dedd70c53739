using System;
using System.Drawing;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Braletor.Galrovio.UI.Extensions;
using Font = System.Drawing.Font;
using Graphics = System.Drawing.Graphics;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Braletor.Galrovio.UI.Controls
{
    /// <summary>
    /// 表现上的两个特殊点，需要注意：
    ///     1、内容折行的时候，推测总长度的时候按照内容总长度除以行宽理论推测，可能会有部分偏差
    ///     2、内容如果超出界面，则概率不显示内容；滚动的时候将对应的内容进行延迟显示
    /// </summary>
    public class VirtualizingTextWrapPanel : VirtualizingPanel, IScrollInfo
    {
        #region Dependency Property

        /// <summary>
        /// Every entry sits on one imagined strip whose position is lineNumber * lineWidth +
        /// lengthInLine. Widths come from text measured with System.Drawing, not from the
        /// containers. ItemHeight is the fixed height of each line, so changing it relays out.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.RegisterAttached("ItemHeight",
            typeof(double), typeof(VirtualizingTextWrapPanel),
            new FrameworkPropertyMetadata(24.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Floor for each estimated width. It has no layout flags, so changing only this does not
        /// trigger a new measure.
        /// </summary>
        public static readonly DependencyProperty ItemMinWidthProperty = DependencyProperty.RegisterAttached(
            "ItemMinWidth", typeof(double), typeof(VirtualizingTextWrapPanel), new PropertyMetadata(0.0));

        /// <summary>
        /// Added to each measured text width before ItemMinWidth is applied.
        /// </summary>
        public static readonly DependencyProperty ItemWidthCompensationProperty = DependencyProperty.RegisterAttached(
            "ItemWidthCompensation", typeof(double), typeof(VirtualizingTextWrapPanel),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Pixels moved by one line or wheel step.
        /// </summary>
        public static readonly DependencyProperty ScrollOffsetProperty = DependencyProperty.RegisterAttached(
            "ScrollOffset", typeof(int), typeof(VirtualizingTextWrapPanel), new PropertyMetadata(10));

        /// <summary>
        /// Multiplier on the GDI+ width: with 0.8, a string measured at 100 px counts as 80.
        /// </summary>
        public static readonly DependencyProperty TextMeasureCorrectionProperty = DependencyProperty.RegisterAttached(
            "TextMeasureCorrection", typeof(double), typeof(VirtualizingTextWrapPanel), new PropertyMetadata(0.8));

        /// <summary>
        /// This default Font is one instance shared by every panel that does not set its own.
        /// </summary>
        public static readonly DependencyProperty TextMeasureFontProperty = DependencyProperty.RegisterAttached(
            "TextMeasureFont", typeof(Font), typeof(VirtualizingTextWrapPanel),
            new PropertyMetadata(new Font("微软雅黑", 12f)));

        /// <summary>
        /// Children are arranged in extent coordinates; this transform shifts them all up by the
        /// vertical offset.
        /// </summary>
        private readonly TranslateTransform _transform = new TranslateTransform();

        private Size _extent = new Size(0, 0);

        private Size _viewPort = new Size(0, 0);

        private double? _widthPerCharacter;

        private double? _widthPerLetter;

        private Bitmap _bitmap;

        private Graphics _graphics;

        #endregion Dependency Property

        #region Property

        public double ItemHeight
        {
            get { return (double) GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        public double ItemMinWidth
        {
            get { return (double) GetValue(ItemMinWidthProperty); }
            set { SetValue(ItemMinWidthProperty, value); }
        }

        public double ItemWidthCompensation
        {
            get { return (double) GetValue(ItemWidthCompensationProperty); }
            set { SetValue(ItemWidthCompensationProperty, value); }
        }

        public int ScrollOffset
        {
            get { return (int) GetValue(ScrollOffsetProperty); }
            set { SetValue(ScrollOffsetProperty, value); }
        }

        public double TextMeasureCorrection
        {
            get { return (double) GetValue(TextMeasureCorrectionProperty); }
            set { SetValue(TextMeasureCorrectionProperty, value); }
        }

        public Font TextMeasureFont
        {
            get { return GetValue(TextMeasureFontProperty) as Font; }
            set { SetValue(TextMeasureFontProperty, value); }
        }

        public VirtualizingTextWrapPanel()
        {
            RenderTransform = _transform;
        }

        /// <summary>
        /// Measuring surface created on first use. MeasureString is not clipped by the bitmap's
        /// 500x500 size.
        /// </summary>
        public Graphics Graphics
        {
            get { return _graphics ?? (_graphics = Graphics.FromImage(Bitmap)); }
        }

        #endregion Property

        #region Private Member

        private Bitmap Bitmap
        {
            get { return _bitmap ?? (_bitmap = new Bitmap(500, 500)); }
        }

        /// <summary>
        /// Average width of one character from a fixed 16-character CJK sample, measured once and
        /// cached. A later font change does not refresh it. Example: 192 px / 16 = 12.
        /// </summary>
        private double? WidthPerCharacter
        {
            get
            {
                if (_widthPerCharacter == null)
                {
                    var bitmap = new Bitmap(500, 500);
                    var graphics = Graphics.FromImage(bitmap);
                    var text = "赵钱孙李周吴郑王冯程楚魏蒋沈韩杨";
                    var size = graphics.MeasureString(text, TextMeasureFont);
                    _widthPerCharacter = (double) (size.Width/text.Length);
                    graphics.Dispose();
                    bitmap.Dispose();
                }

                return _widthPerCharacter;
            }
        }

        /// <summary>
        /// Same as WidthPerCharacter over the 52 ASCII letters.
        /// </summary>
        private double? WidthPerLetter
        {
            get
            {
                if (_widthPerLetter == null)
                {
                    var bitmap = new Bitmap(500, 500);
                    var graphics = Graphics.FromImage(bitmap);
                    var text = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
                    var size = graphics.MeasureString(text, TextMeasureFont);
                    _widthPerLetter = (double) (size.Width/text.Length);
                    graphics.Dispose();
                    bitmap.Dispose();
                }

                return _widthPerLetter;
            }
        }

        #endregion Private Member

        /// <summary>
        /// The panel is not IDisposable, so the finalizer is the only place the shown code releases
        /// the GDI+ objects.
        /// </summary>
        ~VirtualizingTextWrapPanel()
        {
            _bitmap?.Dispose();
            var graphics = _graphics;
            if (graphics == null)
                return;
            graphics.Dispose();
        }

        /// <summary>
        /// Children are placed from the text-based estimates, not from their desired sizes, so
        /// arrange and measure agree on positions.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            IItemContainerGenerator generator = ItemContainerGenerator;
            UpdateScrollInfo(finalSize);

            for (int index = 0; index <= Children.Count - 1; index++)
            {
                UIElement child = Children[index];
                // Offset 0 at child slot index maps that realized container back to its item
                // index.
                int current = generator.IndexFromGeneratorPosition(new GeneratorPosition(index, 0));
                Point childLocation = GetItemLocation(finalSize, current);
                double childWidth = GetItemWidth(current);
                Rect childRect = new Rect(childLocation.X, childLocation.Y, childWidth, ItemHeight);
                child.Arrange(childRect);
            }

            return finalSize;
        }

        /// <summary>
        /// Puts the line holding the item at the top; SetVerticalOffset clamps the value.
        /// </summary>
        protected override void BringIndexIntoView(int index)
        {
            if (index < 0 || index >= (GetItems(this)?.Count ?? 0))
                return;

            var location = GetItemLocation(RenderSize, index);

            SetVerticalOffset(location.Y);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Must run first: GetVisibleRange reads _extent and _viewPort, which are set here for
            // this size.
            UpdateScrollInfo(availableSize);

            int firstIndex, lastIndex;
            GetVisibleRange(out firstIndex, out lastIndex);

            var childCollection = InternalChildren;
            var generator = ItemContainerGenerator;

            var firstPosition = generator.GeneratorPositionFromIndex(firstIndex);
            // Offset 0 means the first item already has a container at Index; otherwise a new
            // container goes right after Index.
            var expectedPosition = firstPosition.Offset == 0 ? firstPosition.Index : firstPosition.Index + 1;

            // allowStartAtRealizedItem is true so an already realized first item is yielded, not
            // skipped.
            using (generator.StartAt(firstPosition, GeneratorDirection.Forward, true))
            {
                int itemIndex;

                for (itemIndex = firstIndex; itemIndex <= lastIndex;)
                {
                    bool newlyRealized;
                    var child = generator.GenerateNext(out newlyRealized) as UIElement;

                    if (child == null) continue;

                    if (newlyRealized)
                    {
                        if (expectedPosition >= childCollection.Count)
                        {
                            AddInternalChild(child);
                        }
                        else
                        {
                            InsertInternalChild(expectedPosition, child);
                        }

                        generator.PrepareItemContainer(child);
                    }
                    else
                    {
                        if (!child.Equals(childCollection[expectedPosition]))
                        {
                            RemoveInternalChildRange(expectedPosition, 1);
                        }
                    }

                    // Measured at the estimated width so the container's own wish does not change
                    // the line layout.
                    child.Measure(new Size(GetItemWidth(itemIndex), ItemHeight));
                    itemIndex++;
                    expectedPosition++;
                }
            }

            // Runs after realization so containers for the new range already exist before the rest
            // are dropped.
            CleanUpItems(firstIndex, lastIndex);
            // An infinite width reports 0. The height is the extent height capped at the available
            // height.
            var desiredWidth = double.IsInfinity(availableSize.Width) ? 0.0 : availableSize.Width;
            var desiredHeight = 0.0;
            if (!double.IsInfinity(availableSize.Height))
                desiredHeight = Math.Min(CalculateExtent(availableSize, GetItemCount(this)).Height, availableSize.Height);

            return new Size(desiredWidth, desiredHeight);
        }

        protected override void OnClearChildren()
        {
            base.OnClearChildren();

            SetVerticalOffset(0);
        }

        /// <summary>
        /// Resizing changes extent and viewport, so the current offset is clamped again.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            SetVerticalOffset(VerticalOffset);
        }

        #region Private Methods

        /// <summary>
        /// Line count is ceil(strip length / width). Example: width 100, strip end 250, ItemHeight
        /// 24 → 3 lines, height 72. An empty list gives length 0 and height 0.
        /// </summary>
        private Size CalculateExtent(Size availableSize, int itemsCount)
        {
            var lastIndex = itemsCount - 1;
            var length = GetLengthByIndex(availableSize, lastIndex);
            var lineCount = Math.Ceiling(length/availableSize.Width);

            return new Size(availableSize.Width, ItemHeight*lineCount);
        }

        /// <summary>
        /// Walks backwards so removing a child does not shift slots not yet visited. The generator
        /// entry is removed before the visual child.
        /// </summary>
        private void CleanUpItems(int startIndex, int endIndex)
        {
            var children = InternalChildren;
            var generator = ItemContainerGenerator;

            for (var count = children.Count - 1; count >= 0; count--)
            {
                var generatorPosition = new GeneratorPosition(count, 0);
                var itemIndex = generator.IndexFromGeneratorPosition(generatorPosition);

                // A negative index means the slot has no item; it is left alone.
                if (itemIndex < 0) continue;

                if (itemIndex < startIndex || itemIndex > endIndex)
                {
                    generator.Remove(generatorPosition, 1);
                    RemoveInternalChildRange(count, 1);
                }
            }
        }

        /// <summary>
        /// 至少显示一个元素
        /// </summary>
        /// <returns></returns>
        private int GetFirstVisible()
        {
            var top = _offset.Y;
            var lines = Math.Floor(top/ItemHeight);
            var targetLength = lines*_extent.Width;

            var index = GetIndexByLength((i, c) => c > targetLength ? true : false);
            return index;
        }

        /// <summary>
        /// Replays the wrap rule of GetLengthByIndex using _extent.Width. The condition gets the
        /// item index and its strip end. Returns -1 for a null condition and the item count when
        /// nothing matches.
        /// </summary>
        private int GetIndexByLength(Func<int, double, bool> condition)
        {
            if (condition == null)
                return -1;

            var itemCount = GetItems(this)?.Count ?? 0;
            
            var lineNumber = 0;
            double lineLength = 0;
            int index;
            for (index = 0; index < itemCount; index++)
            {
                var itemWidth = GetItemWidth(index);

                // Reaching the width exactly also wraps: 60 + 40 on a 100-wide line starts a new
                // line.
                if (lineLength + itemWidth >= _extent.Width)
                {
                    lineNumber++;
                    lineLength = itemWidth;
                }
                else
                {
                    lineLength += itemWidth;
                }

                if (condition(index, lineNumber*_extent.Width + lineLength))
                    break;
            }

            return index;
        }

        private int GetItemCount(DependencyObject element)
        {
            var itemsControl = ItemsControl.GetItemsOwner(element);

            return !itemsControl.HasItems ? 0 : itemsControl.Items.Count;
        }

        /// <summary>
        /// 获取item的位置，根据字符扩展计算
        /// </summary>
        /// <param name="availableSize"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private Point GetItemLocation(Size availableSize, int index)
        {
            // The strip end splits into a line and the length within it. Subtracting the item
            // width gives its left edge. Example: width 100, end 270, item 40, ItemHeight 24 → X
            // 30, Y 48.
            var charsTotalLength = GetLengthByIndex(availableSize, index);
            var line = (int) (charsTotalLength/availableSize.Width);
            var charsLength = charsTotalLength - line*availableSize.Width;

            return new Point {X = charsLength - GetItemWidth(index), Y = line*ItemHeight};
        }

        private ItemCollection GetItems(DependencyObject element)
        {
            if (element == null) return null;

            var itemsControl = ItemsControl.GetItemsOwner(element);
            return itemsControl?.Items;
        }

        /// <summary>
        /// Measured again on every call from the item's ToString. An index out of range gives 0.
        /// </summary>
        private double GetItemWidth(int index)
        {
            var items = GetItems(this);
            var count = items?.Count ?? 0;

            if (items != null && count > 0 && index > -1 && index < count)
            {
                var textWidth = MeasureText(items[index].ToString()) + ItemWidthCompensation;
                if (textWidth < ItemMinWidth)
                    textWidth = ItemMinWidth;

                return textWidth;
            }

            return 0;
        }

        /// <summary>
        /// 至少会搜出来一个元素
        /// </summary>
        /// <returns></returns>
        private int GetLastVisible()
        {
            /*
             * 比如内容长度为20，行宽为14，偏移的为行数2.1 -》 2行；偏移量应该为最少2行
             * 此时，如果没有内容，则2行的边界为28，如果第28字符超过28行之后的内容不显示
             * 此时，如果有1个空格，则内容长度为21，那么第21个字符超过28，概率也会被加载
             * 我们可以根据offset算出当前的边界，然后算出最后的索引
             */
            var top = _offset.Y + _viewPort.Height;
            // Ceiling counts the partly shown bottom line. Example: bottom 60, ItemHeight 24 → 3
            // lines, target 300 at width 100.
            var lines = Math.Ceiling(top/ItemHeight);

            var targetLength = lines*_extent.Width;

            // Adding the next item's width stops at the last item whose successor would cross the
            // bottom boundary. Past the end, GetItemWidth gives 0.
            var index = GetIndexByLength((i, c) => c + GetItemWidth(i + 1) > targetLength ? true : false);
            return index;
        }

        /// <summary>
        /// 至少应该会返回1行的长度，不然当前元素看不见
        /// </summary>
        /// <param name="availableSize"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private double GetLengthByIndex(Size availableSize, int index)
        {
            // The index is clamped to the item range, and an empty list returns 0. The result is
            // the strip end of that item.
            var lineNumber = 0;
            var lineLength = 0.0;

            var itemsCount = GetItems(this)?.Count ?? 0;

            if (index < 0)
                index = 0;

            if (index > itemsCount - 1)
                index = itemsCount - 1;

            for (var i = 0; i <= index; i++)
            {
                var itemWidth = GetItemWidth(i);

                if (lineLength + itemWidth >= availableSize.Width)
                {
                    lineNumber++;
                    lineLength = itemWidth;
                }
                else
                {
                    lineLength += itemWidth;
                }
            }

            return lineNumber*availableSize.Width + lineLength;
        }

        /// <summary>
        /// Keeps only ASCII A–Z and a–z; every other character is dropped.
        /// </summary>
        private string GetLetters(string text)
        {
            var str = new StringBuilder();

            foreach (var c in text)
            {
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
                    str.Append(c);
            }

            return str.ToString();
        }

        private void GetVisibleRange(out int firstIndex, out int lastIndex)
        {
            firstIndex = GetFirstVisible();
            lastIndex = GetLastVisible();

            var itemCount = GetItemCount(this);

            // Only the upper bound is clamped here, since GetLastVisible can return the item
            // count.
            if (lastIndex >= itemCount)
                lastIndex = itemCount - 1;
        }

        private double MeasureText(string text)
        {
            var width = Graphics.MeasureString(text, TextMeasureFont).Width;

            // Scaled by TextMeasureCorrection.
            return width*TextMeasureCorrection;
        }

        private void UpdateScrollInfo(Size availableSize)
        {
            var size = CalculateExtent(availableSize, GetItemCount(this));
            // Each change notifies the ScrollViewer so it rereads extent and viewport.
            if (size != _extent)
            {
                _extent = size;
                ScrollOwner?.InvalidateScrollInfo();
            }
            if (availableSize != _viewPort)
            {
                _viewPort = availableSize;
                ScrollOwner?.InvalidateScrollInfo();
            }
        }

        #endregion Private Methods

        #region IScrollInfo Implement

        /// <summary>
        /// Gets or sets a value that determines whether scrolling is enabled on a content 
        /// presenter.
        /// </summary>
        /// <returns>
        /// true if scrolling is enabled; otherwise, false. The default is false.
        ///   </returns>
        public bool CanVerticallyScroll { get; set; }

        /// <summary>
        /// Gets a value that indicates whether an <see cref="T:System.Windows.Controls.Primitives.IScrollInfo"/> can horizontally scroll.
        /// </summary>
        /// <returns>
        /// true if the <see cref="T:System.Windows.Controls.Primitives.IScrollInfo"/> implementation can horizontally scroll; otherwise, false.
        ///   </returns>
        public bool CanHorizontallyScroll { get; set; }

        /// <summary>
        /// Gets a value that represents the width of the extent.
        /// </summary>
        /// <returns>
        /// The width of the extent. The default is 0.
        ///   </returns>
        public double ExtentWidth
        {
            get { return _extent.Width; }
        }

        /// <summary>
        /// Gets a value that represents the height of the extent.
        /// </summary>
        /// <returns>
        /// The height of the extent. The default is 0.
        ///   </returns>
        public double ExtentHeight
        {
            get { return _extent.Height; }
        }

        /// <summary>
        /// Gets a value that represents the width of the viewport.
        /// </summary>
        /// <returns>
        /// The width of the viewport. The default is 0.
        ///   </returns>
        public double ViewportWidth
        {
            get { return _viewPort.Width; }
        }

        /// <summary>
        /// Gets a value that represents the height of the viewport.
        /// </summary>
        /// <returns>
        /// The height of the viewport. The default is 0.
        ///   </returns>
        public double ViewportHeight
        {
            get { return _viewPort.Height; }
        }

        private Point _offset;

        /// <summary>
        /// Gets a value that represents the horizontal offset of the scrolled content.
        /// </summary>
        /// <returns>
        /// The horizontal offset. The default is 0.
        ///   </returns>
        public double HorizontalOffset
        {
            get { return _offset.X; }
        }

        /// <summary>
        /// Gets a value that represents the vertical offset of the scrolled content.
        /// </summary>
        /// <returns>
        /// The vertical offset. The default is 0.
        ///   </returns>
        public double VerticalOffset
        {
            get { return _offset.Y; }
        }

        private ScrollViewer _scrollOwner;

        /// <summary>
        /// Gets or sets a <see cref="T:System.Windows.Controls.ScrollViewer"/> element that controls scrolling behavior.
        /// </summary>
        /// <returns>
        /// The <see cref="T:System.Windows.Controls.ScrollViewer"/> element that controls scrolling behavior.
        ///   </returns>
        public ScrollViewer ScrollOwner
        {
            // Without an assigned owner, uses FindParent's result and keeps it once it is not
            // null.
            get { return _scrollOwner ?? (_scrollOwner = this.FindParent<ScrollViewer>()); }
            set { _scrollOwner = value; }
        }

        /// <summary>
        /// Scrolls down within content by one logical unit.
        /// </summary>
        public void LineDown()
        {
            // LineUp/LineDown and the wheel both move by ScrollOffset pixels.
            SetVerticalOffset(VerticalOffset + ScrollOffset);
        }

        /// <summary>
        /// Scrolls left within content by one logical unit.
        /// </summary>
        public void LineLeft()
        {
        }

        /// <summary>
        /// Scrolls right within content by one logical unit.
        /// </summary>
        public void LineRight()
        {
        }

        /// <summary>
        /// Scrolls up within content by one logical unit.
        /// </summary>
        public void LineUp()
        {
            SetVerticalOffset(VerticalOffset - ScrollOffset);
        }

        /// <summary>
        /// Forces content to scroll until the coordinate space of a <see cref="T:System.Windows.Media.Visual"/> object is visible.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Windows.Rect"/> that is visible.
        /// </returns>
        /// <param name="visual">A <see cref="T:System.Windows.Media.Visual"/> that becomes visible.</param><param name="rectangle">A bounding rectangle that identifies the coordinate space to make visible.</param>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return new Rect();
        }

        /// <summary>
        /// Scrolls down an item that is displayed in a <see cref="T:System.Windows.Controls.ListBox"/>.
        /// </summary>
        public void MouseWheelDown()
        {
            SetVerticalOffset(VerticalOffset + ScrollOffset);
        }

        /// <summary>
        /// Scrolls left an item that is displayed in a <see cref="T:System.Windows.Controls.ListBox"/>.
        /// </summary>
        public void MouseWheelLeft()
        {
        }

        /// <summary>
        /// Scrolls right an item that is displayed in a <see cref="T:System.Windows.Controls.ListBox"/>.
        /// </summary>
        public void MouseWheelRight()
        {
        }

        /// <summary>
        /// Scrolls up an item that is displayed in a <see cref="T:System.Windows.Controls.ListBox"/>.
        /// </summary>
        public void MouseWheelUp()
        {
            SetVerticalOffset(VerticalOffset - ScrollOffset);
        }

        /// <summary>
        /// Scrolls down within content by one page.
        /// </summary>
        public void PageDown()
        {
            SetVerticalOffset(VerticalOffset + _viewPort.Height);
        }

        /// <summary>
        /// Scrolls left within content by one page.
        /// </summary>
        public void PageLeft()
        {
        }

        /// <summary>
        /// Scrolls right within content by one page.
        /// </summary>
        public void PageRight()
        {
        }

        /// <summary>
        /// Scrolls up within content by one page.
        /// </summary>
        public void PageUp()
        {
            SetVerticalOffset(VerticalOffset - _viewPort.Height);
        }

        /// <summary>
        /// Sets the amount of horizontal offset.
        /// </summary>
        /// <param name="offset">The degree to which content is horizontally offset from the containing viewport.</param>
        public void SetHorizontalOffset(double offset)
        {
            
        }

        /// <summary>
        /// Sets the amount of vertical offset.
        /// </summary>
        /// <param name="offset">The degree to which content is vertically offset from the containing viewport.</param>
        public void SetVerticalOffset(double offset)
        {
            // Negative offsets or content that fits give 0. Past the end clamps to extent −
            // viewport. Example: extent 300, viewport 120, request 250 → 180.
            if (offset < 0 || _viewPort.Height >= _extent.Height)
                offset = 0;
            else if (offset + _viewPort.Height >= _extent.Height)
                offset = _extent.Height - _viewPort.Height;

            _offset.Y = offset;

            ScrollOwner?.InvalidateScrollInfo();
            // The transform moves what is drawn, while InvalidateMeasure makes the visible range
            // and containers be recomputed for the new offset.
            _transform.Y = -offset;

            //强制当前元素无效，立即重新进行测量
            InvalidateMeasure();
        }

        #endregion IScrollInfo Implement
    }
}
