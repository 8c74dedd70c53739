/*
 * Compares Revit lines by where their end points lie, checking each pair with IsAlmostEqualTo. A
 * flag fixed at construction chooses whether a reversed line counts as the same line.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Comparers
{
    /// <summary>
    /// 线段基于位置比较器
    /// </summary>
    internal class LinePositionEqualityComparer : IEqualityComparer<Line>
    {
        /// <summary>
        /// Direction is ignored unless asked for, so by default a line from A to B equals one from
        /// B to A.
        /// </summary>
        public LinePositionEqualityComparer(bool includeDirection = false)
        {
            IncludeDirection = includeDirection;
        }

        private bool IncludeDirection { get; }

        public bool Equals(Line line1, Line line2)
        {
            if (line1 == null && line2 == null)
            {
                return true;
            }
            if (line1 == null || line2 == null)
            {
                return false;
            }
            XYZ line1EndPoint1 = line1.GetEndPoint(0);
            XYZ line1EndPoint2 = line1.GetEndPoint(1);
            XYZ line2EndPoint1 = line2.GetEndPoint(0);
            XYZ line2EndPoint2 = line2.GetEndPoint(1);
            if (!IncludeDirection)
            {
                // Either pairing of end points is accepted, so (0,0,0)-(5,0,0) matches
                // (5,0,0)-(0,0,0) through the second clause.
                return (line1EndPoint1.IsAlmostEqualTo(line2EndPoint1) && line1EndPoint2.IsAlmostEqualTo(line2EndPoint2))
                    || (line1EndPoint1.IsAlmostEqualTo(line2EndPoint2) && line1EndPoint2.IsAlmostEqualTo(line2EndPoint1));
            }
            // With direction included, start must match start and end must match end.
            return line1EndPoint1.IsAlmostEqualTo(line2EndPoint1)
                && line1EndPoint2.IsAlmostEqualTo(line2EndPoint2);
        }

        public int GetHashCode(Line obj)
        {
            XYZ endPoint1 = obj.GetEndPoint(0);
            XYZ endPoint2 = obj.GetEndPoint(1);
            // With direction included the hash text follows the end point order; otherwise the order
            // does not matter. Exact coordinates are used.
            if (!IncludeDirection)
            {
                // XOR does not depend on order, so swapping the end points gives the same hash, as
                // Equals needs for undirected lines.
                return $"({endPoint1.X},{endPoint1.Y},{endPoint1.Z})".GetHashCode()
                    ^ $"({endPoint2.X},{endPoint2.Y},{endPoint2.Z})".GetHashCode();
            }
            return $"({endPoint1.X},{endPoint1.Y},{endPoint1.Z})-({endPoint2.X},{endPoint2.Y},{endPoint2.Z})"
                .GetHashCode();
        }
    }
}
