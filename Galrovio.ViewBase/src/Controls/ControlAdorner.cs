using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Braletor.Galrovio.UI.Controls
{
    /// <summary>
    /// An adorner that shows one element over the adorned element's area, stamped
    /// with the time it was created.
    /// </summary>
    public class ControlAdorner : Adorner
    {
        private UIElement _child;

        public ControlAdorner(UIElement adornedElement) : base(adornedElement)
        {
            CreateTime = DateTime.Now;
        }

        public DateTime CreateTime { get; }

        /// <summary>
        /// The hosted element; null detaches it.
        /// </summary>
        public UIElement Child
        {
            get { return _child; }
            set
            {
                if (_child != null)
                {
                    RemoveVisualChild(_child);
                }

                _child = value;

                if (_child != null)
                {
                    AddVisualChild(_child);
                }

                InvalidateMeasure();
            }
        }

        protected override int VisualChildrenCount => _child == null ? 0 : 1;

        protected override Visual GetVisualChild(int index)
        {
            if (index != 0 || _child == null)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            return _child;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _child?.Measure(AdornedElement.RenderSize);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _child?.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
