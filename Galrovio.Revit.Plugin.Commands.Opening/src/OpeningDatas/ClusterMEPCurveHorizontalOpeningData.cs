/*
 * Sizes an opening for a group of MEP curves that cross a host element, measuring in world X and
 * Y. Each curve's base line is intersected with the base class's IntersectionFace, and that hit
 * point yields tangent points for round curves or corner points for rectangular and oval ones;
 * this point list is built once and cached. From it, three extreme pairs are chosen and cached:
 * the farthest-apart pair for a circle, and the pairs with the widest Y and X spans for a box. The
 * overridden size getters read these pairs, and GetEndPoints casts rays through the host from the
 * opening centre to find where it exits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Settings;
using Braletor.Galrovio.Tools.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.OpeningDatas
{
    /// <summary>
    /// 水平穿越多管道群洞口数据
    /// </summary>
    internal class ClusterMEPCurveHorizontalOpeningData : ClusterMEPCurveOpeningData
    {
        #region - Fields -

        /// <summary>
        /// Filled on the first read of BoundingPoints, so later changes to PassingCurves or
        /// IntersectionFace are not reflected in it.
        /// </summary>
        private List<XYZ> _boundingPoints;

        /// <summary>
        /// Each pair is worked out on first use and reused by every size getter and by
        /// GetEndPoints.
        /// </summary>
        private Tuple<XYZ, XYZ> _circleBoundingPoints;
        private Tuple<XYZ, XYZ> _frontRearBoundingPoints;
        private Tuple<XYZ, XYZ> _leftRightBoundingPoints;

        #endregion

        #region - Constructors -

        /// <summary>
        /// 初始化一个<see cref="ClusterMEPCurveHorizontalOpeningData"/>的新实例
        /// </summary>
        /// <param name="hostingElement">承建元素</param>
        /// <param name="passingCurves">穿建管道</param>
        /// <param name="clusterOpeningSettings">多管道群洞口设定</param>
        /// <param name="generalOpeningSettings">通用洞口设定</param>
        public ClusterMEPCurveHorizontalOpeningData(Element hostingElement,
            List<GenericMEPCurve> passingCurves, ClusterOpeningSettings clusterOpeningSettings,
            GeneralOpeningSettings generalOpeningSettings)
            : base(hostingElement, passingCurves, clusterOpeningSettings, generalOpeningSettings)
        {
        }

        #endregion

        #region - Properties -

        /// <summary>
        /// 绑定点
        /// </summary>
        private List<XYZ> BoundingPoints
        {
            // A null result from GetBoundingPoints (no IntersectionFace) is not stored, so each
            // later read calls it again.
            get { return _boundingPoints ?? (_boundingPoints = GetBoundingPoints()); }
        }

        /// <summary>
        /// 包络圆绑定点
        /// </summary>
        private Tuple<XYZ, XYZ> CircleBoundingPoints
        {
            get { return _circleBoundingPoints ?? (_circleBoundingPoints = GetCircleBoundingPoints()); }
        }

        /// <summary>
        /// 包络框前后绑定点
        /// </summary>
        private Tuple<XYZ, XYZ> FrontRearBoundingPoints
        {
            get { return _frontRearBoundingPoints ?? (_frontRearBoundingPoints = GetFrontRearBoundingPoints()); }
        }

        /// <summary>
        /// 包络框左右绑定点
        /// </summary>
        private Tuple<XYZ, XYZ> LeftRightBoundingPoints
        {
            get { return _leftRightBoundingPoints ?? (_leftRightBoundingPoints = GetLeftRightBoundingPoints()); }
        }

        #endregion

        #region - Methods -

        /// <summary>
        /// 获取包络圆直径
        /// </summary>
        /// <returns>包络圆直径</returns>
        protected override double GetEnClosureDiameter()
        {
            // The diameter is the 3D distance between the farthest-apart points, e.g. (0,0,0) and
            // (3,4,0) give 5.
            return CircleBoundingPoints.Item1.DistanceTo(CircleBoundingPoints.Item2);
        }

        /// <summary>
        /// 获取包络椭圆宽高
        /// </summary>
        /// <returns>包络椭圆宽高</returns>
        protected override Tuple<double, double> GetEnclosureEllipseWidthAndHeight()
        {
            // The centre is the midpoint of the X extremes and of the Y extremes, with Z taken
            // from the first front-rear point, so it is the box centre rather than the circle
            // centre.
            var center = new XYZ((LeftRightBoundingPoints.Item1.X + LeftRightBoundingPoints.Item2.X) / 2,
                (FrontRearBoundingPoints.Item1.Y + FrontRearBoundingPoints.Item2.Y) / 2,
                FrontRearBoundingPoints.Item1.Z);
            var left = new XYZ(LeftRightBoundingPoints.Item1.X, center.Y, center.Z);
            var right = new XYZ(LeftRightBoundingPoints.Item2.X, center.Y, center.Z);
            var front = new XYZ(center.X, FrontRearBoundingPoints.Item1.Y, center.Z);
            var rear = new XYZ(center.X, FrontRearBoundingPoints.Item2.Y, center.Z);
            // These are the box's X span and Y span, the ellipse the fitting below starts from.
            var horizontalLength = left.DistanceTo(right);
            var verticalLength = front.DistanceTo(rear);
            // Copied so the diagonal tangent points added below do not enter the cached
            // BoundingPoints.
            var ellipseBoundingPoints = new List<XYZ>(BoundingPoints);
            PassingCurves.ForEach(passingCurve =>
            {
                var line = passingCurve.GlobalBaseLine;
                IntersectionResultArray intersectionResultArray;
                IntersectionFace.Intersect(line, out intersectionResultArray);
                var startPoint =
                    intersectionResultArray?.OfType<IntersectionResult>().FirstOrDefault()?.XYZPoint;
                // Only round curves add points here; the face intersection above still runs for
                // every curve.
                if (passingCurve.MEPCurve.GetShape() != ConnectorProfileType.Round)
                {
                    return;
                }
                // The 45° direction between X and Y adds tangent points on each round section's
                // diagonal, which the BasisX tangents from GetBoundingPoints do not cover.
                var horizonVector = XYZ.BasisX.Add(XYZ.BasisY).Normalize();
                ellipseBoundingPoints.AddRange(passingCurve.GetTangentPoints(startPoint, horizonVector));
            });
            // The inverse of a translation to the centre moves every point into coordinates
            // relative to the ellipse centre.
            var transform = Transform.CreateTranslation(center).Inverse;
            // a is always the semi-axis along the longer span and b along the shorter one.
            if (horizontalLength >= verticalLength)
            {
                var a = horizontalLength / 2;
                var b = verticalLength / 2;
                var scale = 1.0;
                ellipseBoundingPoints.ForEach(p =>
                {
                    var newP = transform.OfPoint(p);
                    // sqrt((x/a)²+(y/b)²) is 1 on the ellipse and above 1 outside it; scale keeps
                    // the largest value and starts at 1, so the ellipse never shrinks below the
                    // box's. Example: a=2, b=1 and a point at (1.8, 0.6) give sqrt(0.81+0.36) ≈
                    // 1.08.
                    var currentScale = Math.Sqrt(Math.Pow(newP.X / a, 2) + Math.Pow(newP.Y / b, 2));
                    if (currentScale > scale)
                    {
                        scale = currentScale;
                    }
                });
                // Both axes grow by one factor, keeping the box's aspect ratio; with the example
                // above this returns about 4.33 by 2.16, X extent first.
                return new Tuple<double, double>(2 * a * scale, 2 * b * scale);
            }
            else
            {
                var a = verticalLength / 2;
                var b = horizontalLength / 2;
                var scale = 1.0;
                ellipseBoundingPoints.ForEach(p =>
                {
                    var newP = transform.OfPoint(p);
                    var currentScale = Math.Sqrt(Math.Pow(newP.Y / a, 2) + Math.Pow(newP.X / b, 2));
                    if (currentScale > scale)
                    {
                        scale = currentScale;
                    }
                });
                // Swapped back so Item1 is still the X extent and Item2 the Y extent, matching the
                // other branch.
                return new Tuple<double, double>(2 * b * scale, 2 * a * scale);
            }
        }

        /// <summary>
        /// 获取包络框高度
        /// </summary>
        /// <returns>包络框高度</returns>
        protected override double GetEnclosureHeight()
        {
            // The box height is the Y span of the front-rear pair.
            return Math.Abs(FrontRearBoundingPoints.Item1.Y - FrontRearBoundingPoints.Item2.Y);
        }

        /// <summary>
        /// 获取包络框宽度
        /// </summary>
        /// <returns>包络框宽度</returns>
        protected override double GetEnclosureWidth()
        {
            // The box width is the X span of the left-right pair.
            return Math.Abs(LeftRightBoundingPoints.Item1.X - LeftRightBoundingPoints.Item2.X);
        }

        /// <summary>
        /// 获取开洞终点
        /// </summary>
        /// <returns>开洞终点</returns>
        protected override List<XYZ> GetEndPoints()
        {
            // A circle is centred on the midpoint of its farthest pair; every other shape uses the
            // box centre.
            var endPoint1 = Shape == OpeningShapes.Circle
                ? (CircleBoundingPoints.Item1 + CircleBoundingPoints.Item2) / 2
                : new XYZ((LeftRightBoundingPoints.Item1.X + LeftRightBoundingPoints.Item2.X) / 2,
                    (FrontRearBoundingPoints.Item1.Y + FrontRearBoundingPoints.Item2.Y) / 2,
                    FrontRearBoundingPoints.Item1.Z);
            // Only the first passing curve's direction is used for the rays.
            var direction = PassingCurves.FirstOrDefault()?.GlobalBaseLine.Direction;
            // The intersector only reports faces of HostingElement as seen in the document's 3D
            // view.
            var referenceIntersector = new ReferenceIntersector(HostingElement.Id, FindReferenceTarget.Face,
                ActiveDocument.GetView3D());
            // The start point lies on a host face and may come back as a hit, so points almost
            // equal to it are skipped; if the forward ray finds nothing, the reverse ray is tried,
            // and endPoint2 is null when both miss.
            var endPoint2 = referenceIntersector.Find(endPoint1, direction)
                ?.Select(referenceWithContext => referenceWithContext?.GetReference().GlobalPoint)
                .FirstOrDefault(point => point != null && !point.IsAlmostEqualTo(endPoint1)) ?? referenceIntersector
                    .Find(endPoint1, direction?.Negate())
                    ?.Select(referenceWithContext => referenceWithContext?.GetReference().GlobalPoint)
                    .FirstOrDefault(point => point != null && !point.IsAlmostEqualTo(endPoint1));
            // Always two entries: the opening centre, then the exit point on the host, which may
            // be null.
            return new List<XYZ> { endPoint1, endPoint2 };
        }

        /// <summary>
        /// 获取绑定点
        /// </summary>
        /// <returns>绑定点</returns>
        private List<XYZ> GetBoundingPoints()
        {
            // Without a face there is nothing to intersect the curves with.
            if (IntersectionFace == null)
            {
                return null;
            }
            return PassingCurves.SelectMany(passingCurve =>
            {
                var line = passingCurve.GlobalBaseLine;
                IntersectionResultArray intersectionResultArray;
                IntersectionFace.Intersect(line, out intersectionResultArray);
                // The first intersection result is used; the point is null when the line misses
                // the face, and it is passed on as is.
                var startPoint =
                    intersectionResultArray?.OfType<IntersectionResult>().FirstOrDefault()?.XYZPoint;
                var shape = passingCurve.MEPCurve.GetShape();
                if (shape == ConnectorProfileType.Round)
                {
                    // Round sections give their tangent points along world X.
                    var horizonVector = XYZ.BasisX;
                    return passingCurve.GetTangentPoints(startPoint, horizonVector);
                }
                // Rectangular and oval sections both give their corner points.
                if (shape == ConnectorProfileType.Rectangular || shape == ConnectorProfileType.Oval)
                {
                    return passingCurve.GetCornerPoints(startPoint);
                }
                return null;
            }).Where(boundingPoint => boundingPoint != null).ToList();
        }

        /// <summary>
        /// 获取外包圆绑定点
        /// </summary>
        /// <returns>包络圆绑定点</returns>
        private Tuple<XYZ, XYZ> GetCircleBoundingPoints()
        {
            // Aggregate keeps the pair with the greater distance; because of the strict comparison
            // a later pair wins a tie, and an empty pair sequence makes Aggregate throw
            // InvalidOperationException.
            return
                BoundingPoints.ToPairs()
                    .Aggregate((currentPair, resultPair) =>
                    {
                        var currentDistance = currentPair.Item1.DistanceTo(currentPair.Item2);
                        var resultDistance = resultPair.Item1.DistanceTo(resultPair.Item2);
                        return currentDistance > resultDistance ? currentPair : resultPair;
                    });
        }

        /// <summary>
        /// 获取外包框前后绑定点
        /// </summary>
        /// <returns>包络框前后绑定点</returns>
        private Tuple<XYZ, XYZ> GetFrontRearBoundingPoints()
        {
            return
                BoundingPoints.ToPairs()
                    .Aggregate((currentPair, resultPair) =>
                    {
                        // Only the Y difference counts, so this finds the pair spanning the most
                        // in Y.
                        var currentDistance = Math.Abs(currentPair.Item1.Y - currentPair.Item2.Y);
                        var resultDistance = Math.Abs(resultPair.Item1.Y - resultPair.Item2.Y);
                        return currentDistance > resultDistance ? currentPair : resultPair;
                    });
        }

        /// <summary>
        /// 获取外包框左右绑定点
        /// </summary>
        /// <returns>包络框左右绑定点</returns>
        private Tuple<XYZ, XYZ> GetLeftRightBoundingPoints()
        {
            return
                BoundingPoints.ToPairs()
                    .Aggregate((currentPair, resultPair) =>
                    {
                        // Only the X difference counts, so this finds the pair spanning the most
                        // in X.
                        var currentDistance = Math.Abs(currentPair.Item1.X - currentPair.Item2.X);
                        var resultDistance = Math.Abs(resultPair.Item1.X - resultPair.Item2.X);
                        return currentDistance > resultDistance ? currentPair : resultPair;
                    });
        }

        #endregion
    }
}
