/*
 * Activates views in a visual tree from a slash-separated path. ShowPath walks the tree and
 * matches each element's Path attached value against the first path segment. A match activates the
 * element and passes the remaining segments to its children, a mismatch deactivates it, and an
 * element with no Path passes the path through unchanged. SetIsActivated writes IsActivated. It
 * can also refresh the element's view model when the element is activated again, and it cascades
 * deactivation to child objects while SpecialAttention is true.
 */
using System;
using System.Linq;
using System.Windows;

using MahApps.Metro.Specialized.Controls;

using Braletor.Galrovio.UI;
using Braletor.Galrovio.UI.Extensions;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.Services
{
    public class ViewPathService
    {
        /// <summary>
        /// 刷新属性定义
        /// </summary>
        public static readonly DependencyProperty ForceRefreshProperty =
            DependencyProperty.RegisterAttached("ForceRefresh",
                typeof(bool), typeof(ViewPathService), new PropertyMetadata(false));

        /// <summary>
        /// 是否激活属性定义
        /// </summary>
        public static readonly DependencyProperty IsActivatedProperty =
            DependencyProperty.RegisterAttached("IsActivated",
                typeof(bool), typeof(ViewPathService), new FrameworkPropertyMetadata(false) { BindsTwoWayByDefault = true });

        /// <summary>
        /// 是视图属性定义
        /// </summary>
        public static readonly DependencyProperty IsViewProperty =
            DependencyProperty.RegisterAttached("IsView",
                typeof(bool), typeof(ViewPathService), new PropertyMetadata(false));

        /// <summary>
        /// 路径属性定义
        /// </summary>
        public static readonly DependencyProperty PathProperty =
            DependencyProperty.RegisterAttached("Path",
                typeof(string), typeof(ViewPathService), new PropertyMetadata(null));

        /// <summary>
        /// 特别关注属性定义
        /// </summary>
        public static readonly DependencyProperty SpecialAttentionProperty =
            DependencyProperty.RegisterAttached("SpecialAttention",
                typeof(bool), typeof(ViewPathService), new PropertyMetadata(true));

        public static bool GetForceRefresh(DependencyObject obj)
        {
            return obj.GetValue<bool>(ForceRefreshProperty);
        }

        public static void SetForceRefresh(DependencyObject obj, bool forceRefresh)
        {
            obj.SetValue(ForceRefreshProperty, forceRefresh);
        }

        public static bool GetIsActivated(DependencyObject obj)
        {
            return obj.GetValue<bool>(IsActivatedProperty);
        }

        public static void SetIsActivated(DependencyObject obj, bool isActivated)
        {
            // Only a real change is written. Activating an element that is already active instead
            // asks its DataContext to refresh, when ForceRefresh is set and the DataContext
            // implements IViewModel.
            if (isActivated != GetIsActivated(obj))
            {
                obj.SetValue(IsActivatedProperty, isActivated);
            }
            else if (isActivated)
            {
                var frameworkElement = obj as FrameworkElement;
                if (frameworkElement != null && GetForceRefresh(obj))
                {
                    (frameworkElement.DataContext as IViewModel)?.Refresh();
                }
            }

            // Runs for every false call, even when the element was already inactive. Each child's
            // own SetIsActivated call then repeats the cascade from that child.
            if (GetSpecialAttention(obj) && !isActivated)
            {
                obj.GetChildObjects(true).ToList().ForEach(child =>
                {
                    if (child == null)
                    {
                        return;
                    }

                    SetIsActivated(child, false);
                });
            }
        }

        public static bool GetIsView(DependencyObject obj)
        {
            return obj.GetValue<bool>(IsViewProperty);
        }

        public static void SetIsView(DependencyObject obj, bool isView)
        {
            obj.SetValue(IsViewProperty, isView);
        }

        public static string GetPath(DependencyObject obj)
        {
            return obj.GetValue<string>(PathProperty);
        }

        public static void SetPath(DependencyObject obj, string path)
        {
            obj.SetValue(PathProperty, path);
        }

        public static void ShowPath(DependencyObject obj, string path)
        {
            // Exceptions in this block are swallowed, and the walk still goes on to the children
            // with the path as it stands.
            try
            {
                // Leading slashes are dropped so each level sees its own segment first. For
                // example, "/Main/Detail" becomes "Main/Detail" and the first segment s is "Main".
                path = path.TrimStart('/');
                int i = path.IndexOf('/');
                string s = i < 0 ? path : path.Substring(0, i);
                // An empty segment ends the walk. For example, "/" trims to "", so neither this
                // element nor its children are touched.
                if (string.IsNullOrWhiteSpace(s))
                {
                    return;
                }

                string p = GetPath(obj);
                // An element without a Path does not consume a segment, so containers are skipped
                // over and their children receive the same path.
                if (!string.IsNullOrWhiteSpace(p))
                {
                    // The comparison ignores case, so a Path of "main" matches the segment "Main".
                    bool b = s.Equals(p, StringComparison.InvariantCultureIgnoreCase);
                    SetIsActivated(obj, b);
                    if (b)
                    {
                        int j = path.IndexOf('/');
                        // With no slash left, the matched element is the last level and its
                        // children are not visited.
                        if (j < 0)
                        {
                            return;
                        }
                        else
                        {
                            // Keeps the slash, so "Main/Detail" becomes "/Detail" and the next
                            // call trims it again.
                            path = path.Substring(j);
                        }
                    }
                    else
                    {
                        // A mismatch, already deactivated above, ends the walk for this branch.
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }

            obj.ListChildren().ToList().ForEach(child =>
            {
                if (child == null)
                {
                    return;
                }

                ShowPath(child, path);
            });
        }

        public static bool GetSpecialAttention(DependencyObject obj)
        {
            return obj.GetValue<bool>(SpecialAttentionProperty);
        }

        public static void SetSpecialAttention(DependencyObject obj, bool specialAttention)
        {
            obj.SetValue(SpecialAttentionProperty, specialAttention);
        }
    }
}
