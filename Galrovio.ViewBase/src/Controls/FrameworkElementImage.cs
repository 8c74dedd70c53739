using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Braletor.Galrovio.UI.Extensions;

namespace Braletor.Galrovio.UI.Controls
{
    /// <summary>
    /// The picture of a dragged item. It stands at Location, follows the cursor by the
    /// distance the cursor moved since the first MousePosition, and RollBack glides it to Location.
    /// </summary>
    public class FrameworkElementImage : FrameworkElement
    {
        private readonly TranslateTransform _offset = new TranslateTransform();
        private FrameworkElement _element;
        private ImageSource _image;
        private Point _location;
        private Point? _startMousePosition;

        public FrameworkElementImage()
        {
            RenderTransform = _offset;
        }

        public bool Detached { get; private set; }

        /// <summary>
        /// The element pictured (arranged, not necessarily shown anywhere).
        /// </summary>
        public FrameworkElement Element
        {
            get { return _element; }
            set
            {
                _element = value;
                _image = value?.ToImage();
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Where the picture rests (and returns to on RollBack), relative to the adorned control.
        /// </summary>
        public Point Location
        {
            get { return _location; }
            set
            {
                _location = value;
                if (_startMousePosition == null)
                {
                    _offset.X = value.X;
                    _offset.Y = value.Y;
                }
            }
        }

        public Point MousePosition
        {
            set
            {
                _startMousePosition = _startMousePosition ?? value;
                _offset.X = Location.X + value.X - _startMousePosition.Value.X;
                _offset.Y = Location.Y + value.Y - _startMousePosition.Value.Y;
            }
        }

        public void RollBack(Action onDone)
        {
            var duration = new Duration(TimeSpan.FromMilliseconds(200));
            var toX = new DoubleAnimation(_offset.X, Location.X, duration);
            var toY = new DoubleAnimation(_offset.Y, Location.Y, duration);
            toY.Completed += (sender, args) =>
            {
                Detached = true;
                onDone?.Invoke();
            };
            _offset.BeginAnimation(TranslateTransform.XProperty, toX);
            _offset.BeginAnimation(TranslateTransform.YProperty, toY);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (_image != null)
            {
                drawingContext.PushOpacity(0.6);
                drawingContext.DrawImage(_image, new Rect(0, 0, _image.Width, _image.Height));
                drawingContext.Pop();
            }
        }
    }
}
