/*
 * Code-behind for a XAML control that exposes a Rect as the dependency property Rectangle, so the
 * value can be bound, styled or animated; no change callback is registered.
 */
using System.Windows;
using System.Windows.Controls;

namespace Braletor.Galrovio.UI.Controls
{
    public partial class SelectionMask
    {
        public SelectionMask()
        {
            InitializeComponent();
        }

        public Rect Rectangle
        {
            get { return (Rect)GetValue(RectangleProperty); }
            set { SetValue(RectangleProperty, value); }
        }

        internal static DependencyProperty RectangleProperty { get; } =
            DependencyProperty.Register("Rectangle", typeof(Rect), typeof(SelectionMask));
    }
}
