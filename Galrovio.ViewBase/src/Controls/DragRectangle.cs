using System.Windows;
using System.Windows.Media;
using Braletor.Galrovio.UI.Entities;

namespace Braletor.Galrovio.UI.Controls
{
    /// <summary>
    /// The rubber band of SuperListBox, drawn at Rectangle; a solid border while items
    /// must lie wholly inside it (Containing), a dashed one while touching it is enough.
    /// </summary>
    public class DragRectangle : FrameworkElement
    {
        public static readonly DependencyProperty RectangleProperty = DependencyProperty.Register(
            nameof(Rectangle), typeof(Rect), typeof(DragRectangle),
            new FrameworkPropertyMetadata(Rect.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty StrategyProperty = DependencyProperty.Register(
            nameof(Strategy), typeof(SelectionStrategy), typeof(DragRectangle),
            new FrameworkPropertyMetadata(SelectionStrategy.Containing, FrameworkPropertyMetadataOptions.AffectsRender));

        private static readonly Brush Fill = Freeze(new SolidColorBrush(Color.FromArgb(0x33, 0x2D, 0xAF, 0xCD)));
        private static readonly Pen SolidPen = Freeze(new Pen(new SolidColorBrush(Color.FromRgb(0x2D, 0xAF, 0xCD)), 1));
        private static readonly Pen DashPen = Freeze(new Pen(new SolidColorBrush(Color.FromRgb(0x2D, 0xAF, 0xCD)), 1) { DashStyle = DashStyles.Dash });

        public DragRectangle()
        {
            IsHitTestVisible = false;
        }

        public Rect Rectangle
        {
            get { return (Rect)GetValue(RectangleProperty); }
            set { SetValue(RectangleProperty, value); }
        }

        public SelectionStrategy Strategy
        {
            get { return (SelectionStrategy)GetValue(StrategyProperty); }
            set { SetValue(StrategyProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (Rectangle.IsEmpty)
            {
                return;
            }

            drawingContext.DrawRectangle(Fill, Strategy == SelectionStrategy.Containing ? SolidPen : DashPen, Rectangle);
        }

        private static T Freeze<T>(T freezable) where T : Freezable
        {
            freezable.Freeze();
            return freezable;
        }
    }
}
