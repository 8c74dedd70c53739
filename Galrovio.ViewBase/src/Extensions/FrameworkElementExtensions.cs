/*
 * Measures an element's bounds in another visual's coordinates and renders an element into a
 * bitmap.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Braletor.Galrovio.UI.Extensions
{
    public static class FrameworkElementExtensions
    {
        public static Rect BoundsRelativeTo(this FrameworkElement element, Visual relativeTo)
        {
            // The rectangle spans the element's laid-out size from its own origin, so a rotation
            // or scale in between yields the enclosing axis-aligned box.
            return element.TransformToVisual(relativeTo)
                    .TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
        }

        public static ImageSource ToImage(this FrameworkElement element)
        {
            // Sizes are rounded to whole pixels at 96 DPI, so a 100.4 by 50.6 element gives a 100
            // by 51 bitmap.
            var target = new RenderTargetBitmap((int)System.Math.Round(element.ActualWidth),
                (int)System.Math.Round(element.ActualHeight),
                96,
                96,
                PixelFormats.Default);

            var drawingVisual = new DrawingVisual();

            using (var context = drawingVisual.RenderOpen())
            {
                // Drawing through a VisualBrush into a fresh visual places the element at the
                // origin, whatever its offset within its parent.
                var visualBrush = new VisualBrush(element);
                context.DrawRectangle(visualBrush, null, new Rect(new Point(), element.RenderSize));
            }

            target.Render(drawingVisual);

            return target;
        }
    }
}
