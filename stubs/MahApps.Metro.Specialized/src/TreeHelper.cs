// Stand-in for MahApps.Metro.Specialized.Controls.TreeHelper (package not served here): the three tree walks Galrovio.ViewBase calls.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro.Specialized.Controls
{
    public static class TreeHelper
    {
        /// <summary>
        /// The first ancestor of type <typeparamref name="T"/> (logical parent first, else visual parent); null when none.
        /// </summary>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parent = GetParentObject(child);
            while (parent != null)
            {
                if (parent is T found)
                {
                    return found;
                }

                parent = GetParentObject(parent);
            }

            return null;
        }

        /// <summary>
        /// All descendants of type <typeparamref name="T"/>, depth first.
        /// </summary>
        public static IEnumerable<T> FindChildren<T>(this DependencyObject source, bool forceUsingTheVisualTreeHelper = false) where T : DependencyObject
        {
            if (source == null)
            {
                yield break;
            }

            foreach (var child in source.GetChildObjects(forceUsingTheVisualTreeHelper))
            {
                if (child is T found)
                {
                    yield return found;
                }

                foreach (var descendant in child.FindChildren<T>(forceUsingTheVisualTreeHelper))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// The direct children: logical children of framework elements unless the visual tree is forced.
        /// </summary>
        public static IEnumerable<DependencyObject> GetChildObjects(this DependencyObject parent, bool forceUsingTheVisualTreeHelper = false)
        {
            if (parent == null)
            {
                return Enumerable.Empty<DependencyObject>();
            }

            if (!forceUsingTheVisualTreeHelper && (parent is ContentElement || parent is FrameworkElement))
            {
                return LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>();
            }

            if (parent is Visual || parent is System.Windows.Media.Media3D.Visual3D)
            {
                return Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(parent)).Select(i => VisualTreeHelper.GetChild(parent, i));
            }

            return Enumerable.Empty<DependencyObject>();
        }

        private static DependencyObject GetParentObject(DependencyObject child)
        {
            switch (child)
            {
                case null:
                    return null;
                case ContentElement contentElement:
                    return ContentOperations.GetParent(contentElement) ?? (contentElement as FrameworkContentElement)?.Parent;
                case FrameworkElement frameworkElement when frameworkElement.Parent != null:
                    return frameworkElement.Parent;
                case Visual _:
                case System.Windows.Media.Media3D.Visual3D _:
                    return VisualTreeHelper.GetParent(child);
                default:
                    return null;
            }
        }
    }
}
