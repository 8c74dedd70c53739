/*
 * Treats Revit elements as equal when the integer values of their ids match.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Comparers {
    /// <summary>
    /// It compares ids of the elements.
    /// </summary>
    [CLSCompliant(false)]
    internal class ElementComparer : IEqualityComparer<Element> {
        public Boolean Equals(Element x, Element y) {
            // Two nulls are equal because both sides lift to null, while a null against an element
            // is unequal.
            return x?.Id.IntegerValue == y?.Id.IntegerValue;
        }

        public int GetHashCode(Element obj) {
            return obj.Id.IntegerValue;
        }
    }
}
