/*
 * Wraps children like WrapPanel but calls the Mirror extension, with the axis perpendicular to
 * Orientation, on the panel after initialization and on every child whenever children change; an
 * Orientation change applies it again to the panel and all children.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Braletor.Galrovio.UI.Extensions;

namespace Braletor.Galrovio.UI.Controls
{
    public class ReverseWrapPanel : WrapPanel
    {
        public ReverseWrapPanel()
        {
            Initialized += ReverseWrapPanel_Initialized;
        }

        /// <summary>
        /// Hides WrapPanel.Orientation so that setting it here also calls ResetAll; a set made
        /// through a WrapPanel reference skips that step.
        /// </summary>
        public new Orientation Orientation
        {
            get { return base.Orientation; }
            set
            {
                base.Orientation = value;
                ResetAll();
            }
        }

        private Orientation FlipDirection
        {
            get { return Orientation == Orientation.Vertical ? Orientation.Horizontal : Orientation.Vertical; }
        }

        /// <summary>
        /// Every child, not only the one added, is passed to Mirror on each change.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            foreach (var child in Children.OfType<UIElement>())
            {
                child.Mirror(FlipDirection);
            }
        }

        private void ResetAll()
        {
            this.Mirror(FlipDirection);
            foreach (var child in Children.OfType<UIElement>())
            {
                child.Mirror(FlipDirection);
            }
        }

        private void ReverseWrapPanel_Initialized(object sender, System.EventArgs e)
        {
            this.Mirror(FlipDirection);
        }
    }
}
