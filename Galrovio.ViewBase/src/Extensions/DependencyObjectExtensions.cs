using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Braletor.Galrovio.UI.Extensions
{
    /// <summary>
    /// 元素树遍历
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// The visual parent of a visual, else the logical parent; null at the root.
        /// </summary>
        public static DependencyObject FindParentObject(this DependencyObject obj)
        {
            switch (obj)
            {
                case null:
                    return null;
                case Visual _:
                case Visual3D _:
                    return VisualTreeHelper.GetParent(obj) ?? LogicalTreeHelper.GetParent(obj);
                case ContentElement contentElement:
                    return ContentOperations.GetParent(contentElement) ?? LogicalTreeHelper.GetParent(obj);
                default:
                    return LogicalTreeHelper.GetParent(obj);
            }
        }

        /// <summary>
        /// The nearest ancestor of type <typeparamref name="T"/>; null when there is none.
        /// </summary>
        public static T FindParent<T>(this DependencyObject obj) where T : DependencyObject
        {
            var parent = obj.FindParentObject();
            while (parent != null && !(parent is T))
            {
                parent = parent.FindParentObject();
            }

            return parent as T;
        }

        public static T GetValue<T>(this DependencyObject obj, DependencyProperty property)
        {
            return (T)obj.GetValue(property);
        }

        /// <summary>
        /// The visual children; an element without visual children gives its logical children.
        /// </summary>
        public static IEnumerable<DependencyObject> ListChildren(this DependencyObject obj)
        {
            var count = obj is Visual || obj is Visual3D ? VisualTreeHelper.GetChildrenCount(obj) : 0;
            if (count > 0)
            {
                return Enumerable.Range(0, count).Select(i => VisualTreeHelper.GetChild(obj, i)).ToList();
            }

            return LogicalTreeHelper.GetChildren(obj).OfType<DependencyObject>().ToList();
        }

        /// <summary>
        /// All visual descendants of type <typeparamref name="T"/>, depth first.
        /// </summary>
        public static IEnumerable<T> GetDescendants<T>(this DependencyObject obj) where T : DependencyObject
        {
            if (!(obj is Visual || obj is Visual3D))
            {
                yield break;
            }

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child is T found)
                {
                    yield return found;
                }

                foreach (var descendant in child.GetDescendants<T>())
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// Flips the element about its centre across the given axis: Horizontal mirrors left and right,
        /// Vertical mirrors top and bottom. Setting it again gives the same picture.
        /// </summary>
        public static void Mirror(this UIElement element, Orientation orientation)
        {
            element.RenderTransformOrigin = new Point(0.5, 0.5);
            element.RenderTransform = orientation == Orientation.Horizontal
                ? new ScaleTransform(-1, 1)
                : new ScaleTransform(1, -1);
        }
    }
}
