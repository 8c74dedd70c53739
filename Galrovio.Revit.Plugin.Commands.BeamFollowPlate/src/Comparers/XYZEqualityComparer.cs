using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Comparers
{
    /// <summary>
    /// XYZ基于位置比较器
    /// </summary>
    internal class XYZEqualityComparer : IEqualityComparer<XYZ>
    {
        public bool Equals(XYZ xyz1, XYZ xyz2)
        {
            if (xyz1 == null && xyz2 == null)
            {
                return true;
            }
            if (xyz1 == null || xyz2 == null)
            {
                return false;
            }
            // Positions within Revit's tolerance count as equal. Two nulls are equal; one null is
            // not.
            return xyz1.IsAlmostEqualTo(xyz2);
        }

        public int GetHashCode(XYZ obj)
        {
            // Equality is tolerance based, so all points share one hash and Equals decides.
            return 0;
        }
    }
}
