using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Braletor.Galrovio.UI.Controls
{
    /// <summary>
    /// The label that follows the cursor while items are dragged, telling how many
    /// items move and, over a drop target, where to.
    /// </summary>
    public class MoveItemsLabel : Canvas
    {
        public static readonly DependencyProperty ItemsCountProperty = DependencyProperty.Register(
            nameof(ItemsCount), typeof(int), typeof(MoveItemsLabel), new PropertyMetadata(0, OnChanged));

        public static readonly DependencyProperty MousePositionProperty = DependencyProperty.Register(
            nameof(MousePosition), typeof(Point), typeof(MoveItemsLabel), new PropertyMetadata(default(Point), OnChanged));

        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register(
            nameof(Target), typeof(string), typeof(MoveItemsLabel), new PropertyMetadata(null, OnChanged));

        private readonly Border _border;
        private readonly TextBlock _text;

        public MoveItemsLabel()
        {
            IsHitTestVisible = false;
            _text = new TextBlock { Foreground = Brushes.White, FontSize = 12 };
            _border = new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(0xCC, 0x3B, 0x3B, 0x3B)),
                CornerRadius = new CornerRadius(3),
                Padding = new Thickness(6, 2, 6, 2),
                Child = _text
            };
            Children.Add(_border);
        }

        public int ItemsCount
        {
            get { return (int)GetValue(ItemsCountProperty); }
            set { SetValue(ItemsCountProperty, value); }
        }

        public Point MousePosition
        {
            get { return (Point)GetValue(MousePositionProperty); }
            set { SetValue(MousePositionProperty, value); }
        }

        /// <summary>
        /// The drop target's name; null when the cursor is over none.
        /// </summary>
        public string Target
        {
            get { return (string)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var label = (MoveItemsLabel)d;
            label._text.Text = label.Target == null
                ? $"{label.ItemsCount} 项"
                : $"移动 {label.ItemsCount} 项到 {label.Target}";
            // Just below and right of the cursor, so it does not cover the item under it.
            SetLeft(label._border, label.MousePosition.X + 12);
            SetTop(label._border, label.MousePosition.Y + 16);
        }
    }
}
