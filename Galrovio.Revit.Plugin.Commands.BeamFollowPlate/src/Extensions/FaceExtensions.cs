using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions
{
    internal static class FaceExtensions
    {
        /// <summary>
        /// The points where the line meets the face. With <paramref name="bounded"/> false a bound
        /// line counts as endless, so the face may be met beyond its ends.
        /// </summary>
        public static IEnumerable<XYZ> GetJointsWith(this Face face, Line line, bool bounded = true)
        {
            var probe = bounded || !line.IsBound ? line : Line.CreateUnbound(line.GetEndPoint(0), line.Direction);
            if (face.Intersect(probe, out var results) != SetComparisonResult.Overlap || results == null)
            {
                return Enumerable.Empty<XYZ>();
            }

            return results.Cast<IntersectionResult>().Select(result => result.XYZPoint).ToList();
        }
    }
}
