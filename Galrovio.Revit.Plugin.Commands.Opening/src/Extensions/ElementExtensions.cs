/*
 * Tests whether a Revit element matches a list of exact runtime types or built-in categories. It
 * also reads or writes the element's surface transparency through the graphic overrides of its
 * document's active view. The getter and setter both go through that view, so both do nothing
 * useful when the document has no active view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions
{
    internal static class ElementExtensions
    {
        /// <summary>
        /// Matches only the exact runtime type, so a subclass of a listed type does not count. A
        /// null element or list gives false, and so does an empty list, because Any finds nothing.
        /// </summary>
        public static bool BelongTo(this Element element, IEnumerable<Type> types)
        {
            if (element == null)
            {
                return false;
            }

            if (types == null)
            {
                return false;
            }

            var elementType = element.GetType();
            return types.Any(t => t == elementType);
        }

        /// <summary>
        /// Compares the element's built-in category with each listed value; a null element or list
        /// returns false.
        /// </summary>
        public static bool BelongTo(this Element element, IEnumerable<BuiltInCategory> categories)
        {
            if (element == null)
            {
                return false;
            }

            if (categories == null)
            {
                return false;
            }

            var elementCategory = element.GetBuiltInCategory();
            return categories.Any(c => c == elementCategory);
        }

        /// <summary>
        /// Null when the document has no active view; otherwise the transparency override for this
        /// element in that view.
        /// </summary>
        public static int? GetTransparency(this Element element) => element.Document.ActiveView?.GetElementOverrides(element.Id).Transparency;

        /// <summary>
        /// Writes only when a current value exists and differs from the request, so a document with
        /// no active view is left untouched and a repeat of the same value writes nothing.
        /// SetElementOverrides changes the view, so the caller needs an open transaction.
        /// </summary>
        public static void SetTransparency(this Element element, int transparency)
        {
            var currentTransparency = element.GetTransparency();
            if (currentTransparency.HasValue && currentTransparency.Value != transparency)
            {
                var elementOverrides = element.Document.ActiveView?.GetElementOverrides(element.Id).SetSurfaceTransparency(transparency);
                if (elementOverrides != null)
                {
                    element.Document.ActiveView?.SetElementOverrides(element.Id, elementOverrides);
                }
            }
        }
    }
}
