using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Comparers {
    /// <summary>
    /// Comparing if those ids of the specified reference with context are equal.
    /// </summary>
    internal class ReferenceWithContextComparer : IEqualityComparer<ReferenceWithContext> {
        /// <summary>
        /// Only element ids are compared, so different references into the same element count as
        /// equal. GetHashCode throws on null.
        /// </summary>
        public bool Equals(ReferenceWithContext x, ReferenceWithContext y) {
            return x?.GetReference().ElementId == y?.GetReference().ElementId;
        }

        public int GetHashCode(ReferenceWithContext obj) {
            return obj.GetReference().ElementId.IntegerValue;
        }
    }
}
