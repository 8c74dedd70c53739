/*
 * Hands a view's DataContext, cast to the requested view-model type, to a setter; a DataContext of
 * another type makes the cast throw.
 */
using Braletor.Galrovio.UI.Interfaces;
using System;

namespace Braletor.Galrovio.UI.Extensions
{
    static class ViewExtensions
    {
        internal static void Set<T>(this IView view, Action<T> setter) where T : IViewModel
        {
            setter?.Invoke((T)view.DataContext);
        }
    }
}
