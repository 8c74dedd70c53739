/*
 * Decides whether two following point records match: both null counts as equal and one null does
 * not. Otherwise the beam-line points and the plate-face points must agree within Revit's
 * tolerance, and both wrappers must be equal by their own Equals. The hash is built only from the
 * two wrappers, so records whose points differ slightly still land in the same bucket.
 */
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Infos;
using Braletor.Galrovio.Revit.Plugin.Commands.Wrappers;
using System.Collections.Generic;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Comparers
{
    /// <summary>
    /// 板点位比较器
    /// </summary>
    internal class FollowingPointInfoComparer : IEqualityComparer<FollowingPointInfo>
    {
        public bool Equals(FollowingPointInfo info1, FollowingPointInfo info2)
        {
            if (info1 == null && info2 == null)
            {
                return true;
            }
            if (info1 == null || info2 == null)
            {
                return false;
            }
            // A new point comparer is made per call; it holds no state.
            IEqualityComparer<XYZ> xyzComparer = new XYZEqualityComparer();
            return xyzComparer.Equals(info1.PointOnBeamLine, info2.PointOnBeamLine)
                    && xyzComparer.Equals(info1.PointOnPlateFace, info2.PointOnPlateFace)
                    && info1.BeamLineWrapper.Equals(info2.BeamLineWrapper)
                    && info1.PlateFaceWrapper.Equals(info2.PlateFaceWrapper);
        }

        public int GetHashCode(FollowingPointInfo obj)
        {
            // The points are compared within a tolerance, so only both wrappers' hash codes make
            // the hash.
            return $"{obj.BeamLineWrapper.GetHashCode()},{obj.PlateFaceWrapper.GetHashCode()}"
                .GetHashCode();
        }
    }
}
