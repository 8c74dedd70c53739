/*
 * Runs the geometry helpers of a GenericMEPCurve's inner MEPCurve in that curve's own coordinates.
 * Each input point or direction is first mapped through TotalTransformInverse, then the helper
 * runs, and each returned point or vector is mapped back through TotalTransform. Points go through
 * OfPoint and directions through OfVector, so directions are rotated but never shifted by the
 * transform's origin. A null result from the helper is passed on as null.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions
{
    internal static class GenericMEPCurveExtensions
    {
        public static List<XYZ> GetCornerPoints(this GenericMEPCurve genericMEPCurve, XYZ refPoint)
        {
            var points = genericMEPCurve.MEPCurve.GetCornerPoints(genericMEPCurve.TotalTransformInverse.OfPoint(refPoint));

            return points?.Select(p => genericMEPCurve.TotalTransform.OfPoint(p)).ToList();
        }

        public static XYZ GetHeightNormal(this GenericMEPCurve genericMEPCurve)
        {
            var normal = genericMEPCurve.MEPCurve.GetHeightNormal();

            return normal == null ? null : genericMEPCurve.TotalTransform.OfVector(normal);
        }

        public static List<XYZ> GetTangentPoints(this GenericMEPCurve genericMEPCurve, XYZ refPoint, XYZ radialDirection)
        {
            var points = genericMEPCurve.MEPCurve.GetTangentPoints(genericMEPCurve.TotalTransformInverse.OfPoint(refPoint), genericMEPCurve.TotalTransformInverse.OfVector(radialDirection));

            return points?.Select(p => genericMEPCurve.TotalTransform.OfPoint(p)).ToList();
        }

        public static XYZ GetWidthNormal(this GenericMEPCurve genericMEPCurve)
        {
            var normal = genericMEPCurve.MEPCurve.GetWidthNormal();

            return normal == null ? null : genericMEPCurve.TotalTransform.OfVector(normal);
        }
    }
}
