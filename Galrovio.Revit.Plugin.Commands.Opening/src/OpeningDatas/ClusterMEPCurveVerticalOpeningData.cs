/*
 * Works out the size and end points of one opening cut for a group of MEP curves passing through a
 * vertical host element. Each passing curve's base line is intersected with IntersectionFace, and
 * points are collected there: tangent points for round curves, corner points for rectangular or
 * oval ones. From these points the code picks three extreme pairs: the farthest apart in 3D, in
 * plan and in height. Those pairs give the circle diameter, the width, the height and the ellipse
 * axes. The centre found from them is then ray-cast against the host's faces to find the second
 * end point of the opening.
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
using Enumerable = System.Linq.Enumerable;
using Transform = Autodesk.Revit.DB.Transform;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace Braletor.Galrovio.Revit.Plugin.Commands.OpeningDatas
{
  /// <summary>
  /// 穿过竖向宿主构件的集合式管线洞口数据类。
  /// </summary>
  internal class ClusterMEPCurveVerticalOpeningData : ClusterMEPCurveOpeningData
  {
    #region 内部字段
    /// <summary>
    /// Lazy caches behind the properties below; a null result is not kept, so the next read
    /// computes it again.
    /// </summary>
    private List<XYZ> _boundingPoints;

    private Tuple<XYZ, XYZ> _circleBoundingPoints;

    private Tuple<XYZ, XYZ> _leftRightBoundingPoints;
    private Tuple<XYZ, XYZ> _upDownBoundingPoints;
    #endregion

    #region 构造函数
    public ClusterMEPCurveVerticalOpeningData(Element hostingElement, List<GenericMEPCurve> passingCurves,
      ClusterOpeningSettings clusterOpeningSettings, GeneralOpeningSettings generalOpeningSettings)
      : base(hostingElement, passingCurves, clusterOpeningSettings, generalOpeningSettings)
    {
    }

    #endregion

    #region 属性
    /// <summary>
    /// Every other measurement reads this list, so the three pair properties and the ellipse all
    /// depend on IntersectionFace being set.
    /// </summary>
    private List<XYZ> BoundingPoints
    {
      get { return _boundingPoints ?? (_boundingPoints = GetBoundingPoints()); }
    }

    private Tuple<XYZ, XYZ> CircleBoundingPoints
    {
      get { return _circleBoundingPoints ?? (_circleBoundingPoints = GetCircleBoundingPoints()); }
    }

    private Tuple<XYZ, XYZ> LeftRightBoundingPoints
    {
      get { return _leftRightBoundingPoints ?? (_leftRightBoundingPoints = GetLeftRightBoundingPoints()); }
    }

    private Tuple<XYZ, XYZ> UpDownBoundingPoints
    {
      get { return _upDownBoundingPoints ?? (_upDownBoundingPoints = GetUpDownBoundingPoints()); }
    }
    #endregion

    #region 内部方法

    /// <inheritdoc />
    protected override double GetEnClosureDiameter()
    {
      // The diameter is the distance between the two bounding points that lie farthest apart in
      // 3D.
      var result = CircleBoundingPoints.Item1.DistanceTo(CircleBoundingPoints.Item2);
      return result;
    }

    /// <inheritdoc />
    protected override Tuple<double, double> GetEnclosureEllipseWidthAndHeight()
    {
      // The centre takes its plan position from the widest pair in plan and its elevation from the
      // tallest pair, so it can differ from the midpoint of any single pair.
      var centerPoint = new XYZ((LeftRightBoundingPoints.Item1.X + LeftRightBoundingPoints.Item2.X) / 2,
        (LeftRightBoundingPoints.Item1.Y + LeftRightBoundingPoints.Item2.Y) / 2,
        (UpDownBoundingPoints.Item1.Z + UpDownBoundingPoints.Item2.Z) / 2);

      // The left and right points are moved to the centre's height so that the width is purely
      // horizontal. The top and bottom points sit on the centre's vertical line.
      var leftPoint = new XYZ(LeftRightBoundingPoints.Item1.X, LeftRightBoundingPoints.Item1.Y, centerPoint.Z);
      var rightPoint = new XYZ(LeftRightBoundingPoints.Item2.X, LeftRightBoundingPoints.Item2.Y, centerPoint.Z);
      var topPoint = new XYZ(centerPoint.X, centerPoint.Y, UpDownBoundingPoints.Item1.Z);
      var bottomPoint = new XYZ(centerPoint.X, centerPoint.Y, UpDownBoundingPoints.Item2.Z);
      var width = leftPoint.DistanceTo(rightPoint);
      var height = topPoint.DistanceTo(bottomPoint);
      // A copy is made so that the extra diagonal points below do not change the cached
      // BoundingPoints list.
      var ellipseBoundingPoints = new List<XYZ>(BoundingPoints);
      PassingCurves.ForEach(passingCurve =>
      {
        var baseLine = passingCurve.GlobalBaseLine;
        var curve = baseLine as Curve;
        IntersectionResultArray intersectionsResult;
        IntersectionFace.Intersect(curve, out intersectionsResult);
        var lineIntersection = intersectionsResult?.OfType<IntersectionResult>().FirstOrDefault()?.XYZPoint;
        if (passingCurve.MEPCurve.GetShape() == ConnectorProfileType.Round)
        {
          // The direction lies halfway between the horizontal perpendicular and vertical, at 45
          // degrees. Points in this direction test a round section's diagonal extent, which the
          // axis-aligned points miss.
          var tangentDirection =
            baseLine.Direction.CrossProduct(XYZ.BasisZ).Normalize().Add(XYZ.BasisZ).Normalize();
          ellipseBoundingPoints.AddRange(passingCurve.GetTangentPoints(lineIntersection, tangentDirection));
        }
      });
      // xDirection is horizontal, so the rotation axis BasisX × xDirection is vertical. At an
      // angle of π that cross product is zero, so BasisZ is used as the axis instead.
      var xDirection = rightPoint - centerPoint;
      var angle = XYZ.BasisX.AngleTo(xDirection);
      var rotationTransform = angle.IsEqualTo(0)
        ? Transform.Identity
        : angle.IsEqualTo(Math.PI) ? Transform.CreateRotation(XYZ.BasisZ, angle) : Transform.CreateRotation(XYZ.BasisX.CrossProduct(xDirection), angle);
      var translationTransform = Transform.CreateTranslation(centerPoint);
      // The inverse maps world points into a local frame centred on centerPoint. In that frame X
      // runs along the width and Z stays vertical.
      var transform = translationTransform.Multiply(rotationTransform).Inverse;
      // The semi-axis a is always the longer one, whichever of width or height that is.
      if (width >= height)
      {
        var a = width / 2;
        var b = height / 2;
        var scale = 1.0;
        ellipseBoundingPoints.ForEach(p =>
        {
          var newPoint = transform.OfPoint(p);
          // temp is above 1 for a point outside the ellipse. For example, with a=2 and b=1, a
          // local point (2,0,1) gives √2 ≈ 1.414. Both axes are then grown by that factor, giving
          // 5.657 × 2.828.
          var temp = Math.Sqrt(Math.Pow(newPoint.X / a, 2) + Math.Pow(newPoint.Z / b, 2));
          if (temp > scale)
          {
            scale = temp;
          }
        });
        // scale starts at 1, so the ellipse is never smaller than the measured width and height.
        return new Tuple<double, double>(2 * a * scale, 2 * b * scale);
      }
      else
      {
        var a = height / 2;
        var b = width / 2;
        var scale = 1.0;
        ellipseBoundingPoints.ForEach(p =>
        {
          var newPoint = transform.OfPoint(p);
          var temp = Math.Sqrt(Math.Pow(newPoint.Z / a, 2) + Math.Pow(newPoint.X / b, 2));
          if (temp > scale)
          {
            scale = temp;
          }
        });
        // The pair is still returned as width then height, even though a and b were swapped above.
        return new Tuple<double, double>(2 * b * scale, 2 * a * scale);
      }
    }

    /// <inheritdoc />
    protected override double GetEnclosureHeight()
    {
      // The height is only the vertical difference of the tallest pair.
      var result = Math.Abs(UpDownBoundingPoints.Item1.Z - UpDownBoundingPoints.Item2.Z);
      return result;
    }

    /// <inheritdoc />
    protected override double GetEnclosureWidth()
    {
      // Z is dropped so the width is the horizontal span of the widest pair in plan.
      var result = new XYZ(LeftRightBoundingPoints.Item1.X, LeftRightBoundingPoints.Item1.Y, 0).DistanceTo(
        new XYZ(LeftRightBoundingPoints.Item2.X, LeftRightBoundingPoints.Item2.Y, 0));
      return result;
    }

    /// <inheritdoc />
    protected override List<XYZ> GetEndPoints()
    {
      // The first end point is the opening centre: the midpoint of the farthest pair for circles,
      // or else the combined width and height centre.
      var endPoint1 = Shape == OpeningShapes.Circle
        ? (CircleBoundingPoints.Item1 + CircleBoundingPoints.Item2) / 2
        : new XYZ((LeftRightBoundingPoints.Item1.X + LeftRightBoundingPoints.Item2.X) / 2,
          (LeftRightBoundingPoints.Item1.Y + LeftRightBoundingPoints.Item2.Y) / 2,
          (UpDownBoundingPoints.Item1.Z + UpDownBoundingPoints.Item2.Z) / 2);
      var passingCurveDirection = PassingCurves.FirstOrDefault()?.GlobalBaseLine.Direction;
      var referenceIntersector = new ReferenceIntersector(HostingElement.Id,
        FindReferenceTarget.Face, ActiveDocument.GetView3D());
      // This casts a ray against the host element's faces only, along the first passing curve's
      // direction.
      var referenceWithContexts = referenceIntersector.Find(endPoint1, passingCurveDirection);
      // The hit that coincides with the start point is skipped. If nothing is hit forward, the
      // reversed direction is tried, and endPoint2 stays null when neither direction hits.
      var endPoint2 = referenceWithContexts?.Select(referenceWithContext => referenceWithContext?.GetReference().GlobalPoint)
        .FirstOrDefault(point => point != null && !point.IsAlmostEqualTo(endPoint1)) ??
                      referenceIntersector.Find(endPoint1, passingCurveDirection?.Negate())
                        ?.Select(referenceWithContext => referenceWithContext?.GetReference().GlobalPoint)
                        .FirstOrDefault(point => point != null && !point.IsAlmostEqualTo(endPoint1));
      return new List<XYZ>
      {
        endPoint1,
        endPoint2
      };
    }

    /// <summary>
    /// Only the first intersection of each base line with IntersectionFace is used.
    /// </summary>
    private List<XYZ> GetBoundingPoints()
    {
      if (IntersectionFace == null)
      {
        return null;
      }
      var result = PassingCurves.SelectMany(passingCurve =>
      {
        var baseLine = passingCurve.GlobalBaseLine;
        var curve = baseLine as Curve;
        IntersectionResultArray intersectionsResult;
        IntersectionFace.Intersect(curve, out intersectionsResult);
        var lineIntersection = intersectionsResult?.OfType<IntersectionResult>().FirstOrDefault()?.XYZPoint;
        var shape = passingCurve.MEPCurve.GetShape();
        if (shape == ConnectorProfileType.Round)
        {
          // For round curves, tangent points are taken along the horizontal direction
          // perpendicular to the curve.
          var direction = baseLine.Direction.CrossProduct(XYZ.BasisZ);
          return passingCurve.GetTangentPoints(lineIntersection, direction);
        }
        else if (shape == ConnectorProfileType.Rectangular || shape == ConnectorProfileType.Oval)
        {
          return passingCurve.GetCornerPoints(lineIntersection);
        }
        return null;
      }).Where(boundingPoint => boundingPoint != null).ToList();
      return result;
    }

    private Tuple<XYZ, XYZ> GetCircleBoundingPoints()
    {
      // Aggregate keeps whichever pair is farther apart, and a tie goes to the later pair. An
      // empty point list makes Aggregate throw.
      var result = BoundingPoints.ToPairs().Aggregate((currentPair, resultPair) =>
      {
        var distanceOfCurrentGoupedPoints = currentPair.Item1.DistanceTo(currentPair.Item2);
        var maximumDistance = resultPair.Item1.DistanceTo(resultPair.Item2);
        return distanceOfCurrentGoupedPoints > maximumDistance ? currentPair : resultPair;
      });
      return result;
    }

    private Tuple<XYZ, XYZ> GetLeftRightBoundingPoints()
    {
      var result = BoundingPoints.ToPairs().Aggregate((currentPair, resultPair) =>
      {
        // Both distances ignore Z, so the pair chosen is the widest in plan view.
        var distanceOfCurrentGoupedPoints =
          new XYZ(currentPair.Item1.X, currentPair.Item1.Y, 0).DistanceTo(
            new XYZ(currentPair.Item2.X, currentPair.Item2.Y, 0));
        var maximumDistance = new XYZ(resultPair.Item1.X, resultPair.Item1.Y, 0).DistanceTo(
          new XYZ(resultPair.Item2.X, resultPair.Item2.Y, 0));
        return distanceOfCurrentGoupedPoints > maximumDistance ? currentPair : resultPair;
      });
      return result;
    }

    private Tuple<XYZ, XYZ> GetUpDownBoundingPoints()
    {
      var result = BoundingPoints.ToPairs().Aggregate((currentPair, resultPair) =>
      {
        // Only the vertical separation counts here, so the pair chosen is the tallest, whatever
        // its plan offset.
        var heightOfCurrentGoupedPoints = Math.Abs(currentPair.Item1.Z - currentPair.Item2.Z);
        var maximumHeight = Math.Abs(resultPair.Item1.Z - resultPair.Item2.Z);
        return heightOfCurrentGoupedPoints > maximumHeight ? currentPair : resultPair;
      });
      return result;
    }
    #endregion
  }
}
