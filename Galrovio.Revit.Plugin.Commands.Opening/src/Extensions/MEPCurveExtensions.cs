/*
 * Derives cross-section geometry of ducts and pipes from their base line and solid. For
 * rectangular and oval profiles, a reference normal is taken from the first pair of planar side
 * faces whose normals are parallel and whose separation equals the curve's height. The second
 * cross-section axis is the line direction crossed with that normal, and four corner points come
 * from offsetting a centre-line point by half the height and half the width. For round profiles,
 * four points a quarter turn apart are built from a caller-given radial direction, using half the
 * width as the offset.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Tools.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions
{
    /// <summary>
    /// Autodesk.Revit.DB.MEPCurve 的扩展方法类。
    /// </summary>
    internal static class MEPCurveExtensions
    {
        /// <summary>
        /// 根据参考点，判断矩形风管中线上的点，返回垂直于中线、通过当前点的平面与所述风管侧面相交的四条线段端点。
        /// </summary>
        /// <param name="mepCurve">矩形或椭圆风管或水管实例。</param>
        /// <param name="refPoint">中线投影点，图元内部或其线段上。</param>
        public static List<XYZ> GetCornerPoints(this MEPCurve mepCurve, XYZ refPoint)
        {
            var shape = mepCurve.GetShape();
            if (mepCurve == null || shape != ConnectorProfileType.Rectangular && shape != ConnectorProfileType.Oval)
                return null;
            var mepCurveLine = mepCurve.GetBaseCurve<Line>();
            var width = mepCurve.GetWidth();
            var mepCurveHeight = mepCurve.GetHeight();
            // A point off the base line is replaced by the projection Project reports, so the
            // corners sit in the cross-section at that station.
            if (!mepCurveLine.ContainsPoint(refPoint))
                refPoint = mepCurveLine.Project(refPoint).XYZPoint;
            // Only planar faces whose normals are perpendicular to the line are considered, which
            // leaves out the end faces. The first pair from ToPairs that has parallel normals and
            // lies one height apart supplies the height-axis normal.
            var originDirection = mepCurve.GetGeometryElement()
                .OfType<Solid>().FirstOrDefault()?
                .Faces.OfType<PlanarFace>()
                .Where(planarFace => planarFace.GetSurfaceNormal()
                    .IsPerpendicularWith(mepCurveLine.Direction))
                .ToPairs()?.FirstOrDefault(pair => pair.Item1.GetSurfaceNormal()
                                                       .IsParalleledWith(pair.Item2.GetSurfaceNormal()) &&
                                                   pair.Item1.Project(pair.Item2.Origin).Distance
                                                       .IsEqualTo(mepCurveHeight))?.Item1
                .GetSurfaceNormal();
            // The width axis is the height normal crossed with the line direction, normalised.
            var sideDirection = originDirection?
                .CrossProduct(mepCurveLine.Direction).Normalize();
            // The two half-diagonals are n·h/2 + s·w/2 and n·h/2 − s·w/2. For example, take n =
            // (0,0,1), line direction (1,0,0), h = 0.4 and w = 0.6. Then s = (0,1,0), so v1 =
            // (0,0.3,0.2) and v2 = (0,−0.3,0.2).
            var sideVector1 = (originDirection * mepCurveHeight / 2).Add(sideDirection * width / 2);
            var sideVector2 = (originDirection * mepCurveHeight / 2).Add(sideDirection?.Negate() * width / 2);
            // Adding v1, v2, −v1 and −v2 yields the corners in order around the rectangle. For the
            // example above this gives (0,0.3,0.2), (0,−0.3,0.2), (0,−0.3,−0.2) and (0,0.3,−0.2)
            // relative to the point.
            return new List<XYZ>
            {
                refPoint.Add(sideVector1),
                refPoint.Add(sideVector2),
                refPoint.Add(sideVector1.Negate()),
                refPoint.Add(sideVector2.Negate())
            };
        }

        /// <summary>
        /// 获取风管、水管等截面的高度方向。
        /// </summary>
        /// <param name="mepCurve">矩形或椭圆风管或水管。</param>
        public static XYZ GetHeightNormal(this MEPCurve mepCurve)
        {
            var shape = mepCurve.GetShape();
            var mepCurveLine = mepCurve.GetBaseCurve<Line>();
            // The result is the line direction crossed with GetWidthNormal, so the two normals and
            // the line direction are mutually perpendicular. Other profile shapes return null.
            if (shape == ConnectorProfileType.Rectangular || shape == ConnectorProfileType.Oval)
                return mepCurveLine.Direction.CrossProduct(GetWidthNormal(mepCurve)).Normalize();

            return null;
        }

        /// <summary>
        /// 根据参考点和方向点获取圆风管切面矩形的四个角点。
        /// </summary>
        /// <param name="mepCurve">圆形风管或水管。</param>
        /// <param name="refPoint">风管方向线中点。</param>
        /// <param name="radialDirection">风管截面方向点。</param>
        public static List<XYZ> GetTangentPoints(this MEPCurve mepCurve, XYZ refPoint, XYZ radialDirection)
        {
            var shape = mepCurve.GetShape();
            var mepCurveLine = mepCurve.GetBaseCurve<Line>();
            // A zero radial vector, or one parallel to the line, has no component in the
            // cross-section plane, so the method returns null.
            if (mepCurve == null || shape != ConnectorProfileType.Round || radialDirection.IsZeroLength() ||
                radialDirection.IsParalleledWith(mepCurveLine.Direction)) return null;
            var width = mepCurve.GetWidth();
            if (!mepCurveLine.ContainsPoint(refPoint))
                refPoint = mepCurveLine.Project(refPoint).XYZPoint;
            // A tilted radial vector is reduced to its in-plane part by projecting its tip onto
            // the plane through the point, normal to the line. For example, with line direction
            // (1,0,0), the vector (1,0,1) becomes (0,0,1).
            if (!radialDirection.IsPerpendicularWith(mepCurveLine.Direction))
                radialDirection = PlaneExtensions.Create(refPoint, mepCurveLine.Direction)
                                     .Project(refPoint.Add(radialDirection)).Subtract(refPoint);
            radialDirection = radialDirection.Normalize();
            // The second axis is the radial direction crossed with the line direction, which is
            // perpendicular to both.
            var cableTrayDirection = radialDirection.CrossProduct(mepCurveLine.Direction).Normalize();
            // Both offsets use half of GetWidth. For example, take line direction (1,0,0), radial
            // direction (0,0,1) and width 0.5. The points are then ±(0,0,0.25) and ±(0,0.25,0)
            // around the point, listed as +radial, +second axis, −radial, −second axis.
            var sideVector1 = radialDirection * width / 2;
            var sideVector2 = cableTrayDirection * width / 2;
            return new List<XYZ>
            {
                refPoint.Add(sideVector1),
                refPoint.Add(sideVector2),
                refPoint.Add(sideVector1.Negate()),
                refPoint.Add(sideVector2.Negate())
            };
        }

        /// <summary>
        /// 获取风管、水管等截面的宽度方向。
        /// </summary>
        /// <param name="mepCurve">矩形或椭圆风管或水管。</param>
        public static XYZ GetWidthNormal(this MEPCurve mepCurve)
        {
            // Returns the normal of the pair of side faces that lie one height apart. Null comes
            // back for other shapes, for a missing solid, or when no pair qualifies.
            var shape = mepCurve.GetShape();
            var curveLine = mepCurve.GetBaseCurve<Line>();
            if (shape == ConnectorProfileType.Rectangular || shape == ConnectorProfileType.Oval)
            {
                // Only the first solid in the geometry is examined.
                var solid = mepCurve.GetGeometryElement().OfType<Solid>().FirstOrDefault();
                if (solid == null)
                    return null;
                var planarFacePairs = solid.Faces.OfType<PlanarFace>().
                    Where(planarFace => planarFace.GetSurfaceNormal().IsPerpendicularWith(curveLine.Direction))
                    .ToPairs();
                if (planarFacePairs == null)
                    return null;
                // If height and width are equal, both pairs of faces match, and the pair that
                // comes first wins.
                var facePair = planarFacePairs.FirstOrDefault(pair =>
                          pair.Item1.GetSurfaceNormal().IsParalleledWith(pair.Item2.GetSurfaceNormal()) &&
                          pair.Item1.Project(pair.Item2.Origin).Distance.IsEqualTo(mepCurve.GetHeight()));
                if (facePair == null)
                    return null;
                // The first face's normal is returned, so its sign depends on which face of the
                // pair comes first.
                return facePair.Item1.GetSurfaceNormal();
            }

            return null;
        }
    }
}
