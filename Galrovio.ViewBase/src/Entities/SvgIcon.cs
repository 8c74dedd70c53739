using System;
using System.Windows;
using System.Windows.Media;

namespace Braletor.Galrovio.UI.Entities
{
    /// <summary>
    /// A vector icon drawn from a path geometry.
    /// </summary>
    public class SvgIcon
    {
        private readonly Geometry _geometry;

        public SvgIcon(Geometry geometry)
        {
            _geometry = geometry;
        }

        /// <summary>
        /// Draws the geometry filled with the brush, scaled uniformly and centred into the size.
        /// </summary>
        public ImageSource AsImageSource(Size size, Brush brush)
        {
            var bounds = _geometry.Bounds;
            var scale = Math.Min(size.Width / bounds.Width, size.Height / bounds.Height);
            var transform = new TransformGroup();
            transform.Children.Add(new TranslateTransform(-bounds.X, -bounds.Y));
            transform.Children.Add(new ScaleTransform(scale, scale));
            transform.Children.Add(new TranslateTransform((size.Width - bounds.Width * scale) / 2, (size.Height - bounds.Height * scale) / 2));

            var group = new DrawingGroup();
            // A transparent frame keeps the image at the full size.
            group.Children.Add(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(new Rect(size))));
            var icon = new DrawingGroup { Transform = transform };
            icon.Children.Add(new GeometryDrawing(brush, null, _geometry));
            group.Children.Add(icon);
            var image = new DrawingImage(group);
            image.Freeze();
            return image;
        }
    }
}
