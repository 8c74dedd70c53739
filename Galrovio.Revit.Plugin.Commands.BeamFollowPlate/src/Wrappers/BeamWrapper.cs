/*
 * Wraps a beam FamilyInstance and derives its geometry on demand: the base line and a transform
 * built from it, the straight lengthwise solid edges that cross a plane through the instance
 * origin, and those edges split by height into bottom and top sets, plus their projections. Most
 * values are computed on first read and cached in private fields, so they describe the beam as it
 * was at that moment. Elevation and offset parameters go through nullable properties that log
 * failures instead of throwing. SetBaseLine moves the beam and returns a new wrapper rather than
 * updating this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Comparers;
using Braletor.Galrovio.Revit.Plugin.Commands.Extensions;
using Braletor.Galrovio.Tools.Extensions;
using Braletor.Galrovio.Tools.Logger;
using Line = Autodesk.Revit.DB.Line;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Wrappers
{
    class BeamWrapper : LogObject
    {
        private Line _baseLine;

        private Transform _baseLineTransform;

        private IEnumerable<Line> _bottomLines;

        private IEnumerable<Line> _bottomLinesJustToZ0;

        private Plane _crossSectionPlane;

        private Transform _geometryTransform;

        private IEnumerable<Line> _lengthWiseLines;

        private Line _longestBottomLine;

        private Line _longestTopLine;

        private IEnumerable<Line> _topLines;

        private IEnumerable<Line> _topLinesJustToZ0;

        private Plane _verticalProjectPlane;

        public BeamWrapper(FamilyInstance beam)
        {
            if (beam == null)
            {
                throw new ArgumentNullException(nameof(beam));
            }

            if (!beam.IsBeam())
            {
                throw new ArgumentException("the given FamilyInstance is not of beam category.", nameof(beam));
            }

            Beam = beam;
        }

        public Line BaseLine => _baseLine ?? (_baseLine = Beam.GetBaseCurve<Line>());

        public Transform BaseLineTransform
        {
            get
            {
                if (_baseLineTransform == null)
                {
                    var baseLineCenter = BaseLine.GetMidPoint();
                    var translate = Transform.CreateTranslation(baseLineCenter);
                    var baseLineJustToZ0 = BaseLine.JustToZ0<Line>();
                    var angle1 = XYZ.BasisX.AngleOnPlaneTo(baseLineJustToZ0.Direction, XYZ.BasisZ);
                    var rotate1 = angle1.IsEqualTo(0) ? Transform.Identity : Transform.CreateRotationAtPoint(XYZ.BasisZ, angle1, baseLineCenter);
                    var angle2 = baseLineJustToZ0.Direction.AngleTo(BaseLine.Direction);
                    // When angle2 is π the plan and real directions are opposite and their cross
                    // product is zero, so the axis falls back to the plan direction crossed with
                    // Z.
                    var rotate2 = angle2.IsEqualTo(0) ? Transform.Identity : Transform.CreateRotationAtPoint((angle2.IsEqualTo(Math.PI) ? baseLineJustToZ0.Direction.CrossProduct(XYZ.BasisZ) : baseLineJustToZ0.Direction.CrossProduct(BaseLine.Direction)), angle2, baseLineCenter);
                    var rotate3 = SectionRotationAngle.IsEqualTo(0) ? Transform.Identity : Transform.CreateRotationAtPoint(BaseLine.Direction, -SectionRotationAngle, baseLineCenter);
                    // Multiply applies its right-hand operand first, so a point is moved to the
                    // base-line midpoint, turned about Z to the plan direction, tilted to the real
                    // slope, then rolled about the beam axis by the negated section rotation; for
                    // a level beam along world Y, angle1 is π/2 and angle2 is 0, so rotate2 is the
                    // identity.
                    _baseLineTransform = rotate3.Multiply(rotate2).Multiply(rotate1).Multiply(translate);
                }

                return _baseLineTransform;
            }
        }

        public FamilyInstance Beam { get; }

        public IEnumerable<Line> BottomLines
        {
            get
            {
                if (_bottomLines == null)
                {
                    // Edges are grouped by the height of their crossing with the cross-section
                    // plane after CutTail, and the ascending sort puts the lowest group first,
                    // which becomes the bottom set; a plain rectangular section gives four edges
                    // in two groups of two. With no groups FirstOrDefault is null, so this is
                    // recomputed on every read.
                    var groups = LengthWiseLines.GroupBy(line => CrossSectionPlane.Intersect(line).Z.CutTail()).ToList();
                    groups.Sort((lineGroup1, lineGroup2) =>
                    {
                        return lineGroup1.Key.CompareTo(lineGroup2.Key);
                    });
                    _bottomLines = groups.FirstOrDefault();
                }

                return _bottomLines;
            }
        }

        /// <summary>
        /// Null projections are dropped, and because a deferred query is cached, each enumeration
        /// projects the lines again.
        /// </summary>
        public IEnumerable<Line> BottomLinesJustToZ0 => _bottomLinesJustToZ0 ?? (_bottomLinesJustToZ0 = BottomLines.Select(line => line.JustToZ0<Line>()).Where(lineJustToZ0 => !ReferenceEquals(lineJustToZ0, null)));

        public double? End0Elevation
        {
            get
            {
                try
                {
                    // A missing parameter gives null through the null-conditional calls, and any
                    // exception is logged through Error and also gives null.
                    return Beam?.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION)?.AsDouble();
                }
                catch (Exception ex)
                {
                    Error(ex);
                    return null;
                }
            }
            set
            {
                try
                {
                    if (value != null)
                    {
                        // A null value is ignored rather than clearing the parameter, and failures
                        // are logged, not thrown.
                        Beam?.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION)?.Set(value.GetValueOrDefault());
                    }
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            }
        }

        public double? End1Elevation
        {
            get
            {
                try
                {
                    return Beam?.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION)?.AsDouble();
                }
                catch (Exception ex)
                {
                    Error(ex);
                    return null;
                }
            }
            set
            {
                try
                {
                    if (value != null)
                    {
                        Beam?.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION)?.Set(value.GetValueOrDefault());
                    }
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            }
        }

        /// <summary>
        /// Justification parameters are integer-valued and widened to double; these reads, like the
        /// offsets below, have no null checks or logging.
        /// </summary>
        public double EndYJustification => Beam.get_Parameter(BuiltInParameter.END_Y_JUSTIFICATION).AsInteger();

        public double EndYOffset => Beam.get_Parameter(BuiltInParameter.END_Y_OFFSET_VALUE).AsDouble();

        public double EndZJustification => Beam.get_Parameter(BuiltInParameter.END_Z_JUSTIFICATION).AsInteger();

        public double EndZOffset => Beam.get_Parameter(BuiltInParameter.END_Z_OFFSET_VALUE).AsDouble();

        public Transform GeometryTransform => _geometryTransform ?? (_geometryTransform = Beam.GetTotalTransform());

        public IEnumerable<Line> LengthWiseLines
        {
            get
            {
                if (_lengthWiseLines == null)
                {
                    // The fine-detail original geometry is moved by the total transform so edges
                    // are in model coordinates, and the first solid with any faces is used.
                    var solids = Beam.GetOriginalGeometry(new Autodesk.Revit.DB.Options()
                    {
                        DetailLevel = ViewDetailLevel.Fine
                    }).GetTransformed(Beam.GetTotalTransform()).Filter<Solid>();
                    var solid = solids.FirstOrDefault(s => !s.Faces.IsEmpty);
                    // Each edge is reached once from every face it bounds, hence the
                    // position-based Distinct; only straight, non-vertical edges that cross the
                    // cross-section plane are kept. The cached value is a deferred query, re-run
                    // on each enumeration, and stays null when no solid has faces.
                    _lengthWiseLines = solid?.Faces
                        .OfType<Face>()
                        .SelectMany(face => face.GetEdges())
                        .Select(edge => edge.AsCurve())
                        .Where(curve => curve is Line)
                        .Cast<Line>()
                        .Distinct(new LinePositionEqualityComparer())
                        .Where(line => CrossSectionPlane.Intersect(line) != null && !line.Direction.IsParalleledWith(XYZ.BasisZ));
                }

                return _lengthWiseLines;
            }
        }

        public Line LongestBottomLine => _longestBottomLine ?? (_longestBottomLine = BottomLines.MaxElement(line => line.Length));

        public Line LongestTopLine => _longestTopLine ?? (_longestTopLine = TopLines.MaxElement(line => line.Length));

        public double? Offset
        {
            get
            {
                try
                {
                    return Beam?.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM)?.AsDouble();
                }
                catch (Exception ex)
                {
                    Error(ex);
                    return null;
                }
            }
            set
            {
                try
                {
                    if (value != null)
                    {
                        Beam?.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM)?.Set(value.GetValueOrDefault());
                    }
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            }
        }

        /// <summary>
        /// Read as the stored angle and negated when building BaseLineTransform.
        /// </summary>
        public double SectionRotationAngle => Beam.get_Parameter(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE).AsDouble();

        /// <summary>
        /// Null when the parameter is missing, which makes RefreshSketchPlane do nothing.
        /// </summary>
        public string SketchPlane => Beam.get_Parameter(BuiltInParameter.SKETCH_PLANE_PARAM)?.AsString();

        public double StartYJustification => Beam.get_Parameter(BuiltInParameter.START_Y_JUSTIFICATION).AsInteger();

        public double StartYOffset => Beam.get_Parameter(BuiltInParameter.START_Y_OFFSET_VALUE).AsDouble();

        public double StartZJustification => Beam.get_Parameter(BuiltInParameter.START_Z_JUSTIFICATION).AsInteger();

        public double StartZOffset => Beam.get_Parameter(BuiltInParameter.START_Z_OFFSET_VALUE).AsDouble();

        public IEnumerable<Line> TopLines
        {
            get
            {
                if (_topLines == null)
                {
                    // Same grouping as BottomLines, but the last group after the ascending sort is
                    // the highest; with only one height level, top and bottom are the same group.
                    var groups = LengthWiseLines.GroupBy(line => CrossSectionPlane.Intersect(line).Z.CutTail()).ToList();
                    groups.Sort((lineGroup1, lineGroup2) =>
                    {
                        return lineGroup1.Key.CompareTo(lineGroup2.Key);
                    });
                    _topLines = groups.LastOrDefault();
                }

                return _topLines;
            }
        }

        public IEnumerable<Line> TopLinesJustToZ0 => _topLinesJustToZ0 ?? (_topLinesJustToZ0 = TopLines.Select(line => line.JustToZ0<Line>()).Where(lineJustToZ0 => !ReferenceEquals(lineJustToZ0, null)));

        /// <summary>
        /// Built from the cached instance transform's origin and X basis; the edge filter and
        /// height grouping both depend on this plane.
        /// </summary>
        private Plane CrossSectionPlane => _crossSectionPlane ?? (_crossSectionPlane = PlaneExtensions.Create(GeometryTransform.Origin, GeometryTransform.BasisX));

        private Plane VerticalProjectPlane => _verticalProjectPlane ?? (_verticalProjectPlane = PlaneExtensions.Create(GeometryTransform.Origin, GeometryTransform.BasisX.CrossProduct(XYZ.BasisZ).Normalize()));

        public void RefreshSketchPlane()
        {
            try
            {
                // Only for beams with a sketch plane, the first nonzero of End0Elevation,
                // End1Elevation and Offset is raised by 0.1 and lowered back, so the value ends
                // where it started, up to rounding, after two writes. When all three are zero
                // nothing is written, and a null read stays null, which the setter ignores.
                if (!string.IsNullOrWhiteSpace(SketchPlane))
                {
                    if (End0Elevation.GetValueOrDefault().IsEqualTo(0) == false)
                    {
                        End0Elevation = End0Elevation + 0.1;
                        End0Elevation = End0Elevation - 0.1;
                    }
                    else if (End1Elevation.GetValueOrDefault().IsEqualTo(0) == false)
                    {
                        End1Elevation = End1Elevation + 0.1;
                        End1Elevation = End1Elevation - 0.1;
                    }
                    else if (Offset.GetValueOrDefault().IsEqualTo(0) == false)
                    {
                        Offset = Offset + 0.1;
                        Offset = Offset - 0.1;
                    }
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        public BeamWrapper SetBaseLine(Line baseLine)
        {
            // This wrapper's cached base line, transform and edges still describe the old
            // position, so callers should continue with the returned wrapper.
            return new BeamWrapper(Beam.SetBaseCurve(baseLine));
        }
    }
}
