/*
 * Works out where and how large an opening must be for one MEP curve passing through a host
 * element. Each result is a property that is computed on first read and then cached. Shape comes
 * from a subclass and drives the rest: it picks the casing family, decides whether Diameter
 * applies, and lets Width and Height reuse Diameter for circles. EndPoints are found by casting
 * rays against the host's faces, and they feed OffsetToLevel and the rotation axis. Subclasses
 * supply only the auto sizes, shape and type name, while fixed sizing, rounding and level lookup
 * are shared here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Entities;
using Braletor.Galrovio.Revit.Enums;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Models;
using Braletor.Galrovio.Revit.Plugin.Commands.Settings;
using Braletor.Galrovio.Tools.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.OpeningDatas
{
    [SuppressMessage("ReSharper", "UnassignedGetOnlyAutoProperty")]
    internal abstract class SingleMEPCurveOpeningData : RevitContextObject, IOpeningData
    {
        protected readonly Element HostingElement;
        protected readonly Line PassingCurveLine;
        private readonly GeneralOpeningSettings _generalOpeningSettings;
        private readonly MEPCurveOpeningSettings _openingSettings;
        private readonly GenericMEPCurve _passingCurve;
        /// <summary>
        /// Backing fields for the lazy properties below; each stays null until its property is
        /// first read.
        /// </summary>
        private FamilySymbol _casingSymbol;
        private double? _diameter;
        private List<XYZ> _endPoints;
        private double? _height;
        private Level _level;
        private double? _offsetToLevel;
        private FamilySymbol _openingSymbol;
        private IOpeningSymbolProvider _openingSymbolProvider;
        private Tuple<Line, double> _rotation;
        private OpeningShapes? _shape;
        private string _typeName;
        private double? _width;

        protected SingleMEPCurveOpeningData
        (

            Element hostingElement,

            GenericMEPCurve passingCurve,

            MEPCurveOpeningSettings openingSettings,

            GeneralOpeningSettings generalOpeningSettings
        )
        {
            HostingElement = hostingElement;
            _passingCurve = passingCurve;
            _openingSettings = openingSettings;
            _generalOpeningSettings = generalOpeningSettings;
            PassingCurveLine = _passingCurve.GlobalBaseLine;
        }

        /// <summary>
        /// A result is cached only when it is not null, so a getter that returns null, such as
        /// Diameter for a non-circle or Rotation when there is none, runs again on every read.
        /// </summary>
        public FamilySymbol CasingSymbol => _casingSymbol ?? (_casingSymbol = GetCasingSymbol());

        public double? Diameter => _diameter ?? (_diameter = GetDiameter());

        public List<XYZ> EndPoints => _endPoints ?? (_endPoints = GetEndPoints());

        /// <summary>
        /// A null from GetHeight is stored as -1, so callers see -1 rather than null; Width follows
        /// the same rule.
        /// </summary>
        public double Height => _height ?? (_height = GetHeight() ?? -1).Value;

        public Level Level => _level ?? (_level = GetLevel());

        public double? OffsetToLevel => _offsetToLevel ?? (_offsetToLevel = GetOffsetToLevel());

        public FamilySymbol OpeningSymbol => _openingSymbol ?? (_openingSymbol = GetOpeningSymbol());

        public Tuple<Line, double> Rotation => _rotation ?? (_rotation = GetRotation());

        /// <summary>
        /// A null shape from the subclass becomes Invalid, which GetCasingSymbol rejects by
        /// throwing.
        /// </summary>
        public OpeningShapes Shape => _shape ?? (_shape = GetShape() ?? OpeningShapes.Invalid).Value;

        public string TypeName => _typeName ?? (_typeName = GetTypeName());

        public double Width => _width ?? (_width = GetWidth() ?? -1).Value;

        /// <summary>
        /// Resolved from the service container on first use, unless a value was already set through
        /// the setter.
        /// </summary>
        protected IOpeningSymbolProvider OpeningSymbolProvider
        {
            get => _openingSymbolProvider ?? (_openingSymbolProvider = Container.GetService<IOpeningSymbolProvider>());
            set => _openingSymbolProvider = value;
        }

        protected abstract double? GetAutoDiameter();

        protected abstract double? GetAutoHeight();

        protected abstract double? GetAutoWidth();

        protected abstract OpeningShapes? GetShape();

        protected abstract string GetTypeName();


        /// <summary>
        /// The family name depends on two things: the host category (wall, structural framing, or
        /// one of the four plate-like categories) and the shape. Any other category, or a shape
        /// other than Rectangle, Circle or Ellipse (Invalid included), throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private FamilySymbol GetCasingSymbol()
        {
            string casingSymbolFamilyName;
            switch (HostingElement.GetBuiltInCategory())
            {
                case BuiltInCategory.OST_Walls:
                    switch (Shape)
                    {
                        case OpeningShapes.Rectangle:
                            casingSymbolFamilyName = _openingSettings.WallRectangleCasingSymbolFamilyName;
                            break;
                        case OpeningShapes.Circle:
                            casingSymbolFamilyName = _openingSettings.WallCircleCasingSymbolFamilyName;
                            break;
                        case OpeningShapes.Ellipse:
                            casingSymbolFamilyName = _openingSettings.WallEllipseCasingSymbolFamilyName;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    break;

                case BuiltInCategory.OST_StructuralFraming:
                    switch (Shape)
                    {
                        case OpeningShapes.Rectangle:
                            casingSymbolFamilyName = _openingSettings.BeamRectangleCasingSymbolFamilyName;
                            break;
                        case OpeningShapes.Circle:
                            casingSymbolFamilyName = _openingSettings.BeamCircleCasingSymbolFamilyName;
                            break;
                        case OpeningShapes.Ellipse:
                            casingSymbolFamilyName = _openingSettings.BeamEllipseCasingSymbolFamilyName;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    break;
                case BuiltInCategory.OST_Floors:
                case BuiltInCategory.OST_Ceilings:
                case BuiltInCategory.OST_Roofs:
                case BuiltInCategory.OST_RoofSoffit:
                    switch (Shape)
                    {
                        case OpeningShapes.Rectangle:
                            casingSymbolFamilyName = _openingSettings.PlatesRectangleCasingSymbolFamilyName;
                            break;
                        case OpeningShapes.Circle:
                            casingSymbolFamilyName = _openingSettings.PlatesCircleCasingSymbolFamilyName;
                            break;
                        case OpeningShapes.Ellipse:
                            casingSymbolFamilyName = _openingSettings.PlatesEllipseCasingSymbolFamilyName;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return new CasingSymbolModel(casingSymbolFamilyName).CasingSymbol;
        }

        /// <summary>
        /// Only circles have a diameter. Fixed sizing returns the configured value, and auto sizing
        /// takes the subclass value, rounded with RoundTo at the configured resolution when
        /// rounding is on.
        /// </summary>
        private double? GetDiameter()
        {
            if (Shape != OpeningShapes.Circle)
            {
                return null;
            }

            if (!_openingSettings.AutoSize)
            {
                return _openingSettings.FixedOpeningDiameter;
            }

            // The null-conditional keeps a null auto diameter null instead of rounding it.
            return _generalOpeningSettings.AutoSizeRounding
                ? GetAutoDiameter()?.RoundTo(_generalOpeningSettings.AutoSizeRoundingResolution)
                : GetAutoDiameter();
        }

        /// <summary>
        /// Casts rays from the curve's first endpoint, both along its direction and against it, and
        /// collects every point where they hit a face of the host. This finds hits whichever side
        /// of the host the endpoint lies on.
        /// </summary>
        private List<XYZ> GetEndPoints()
        {
            Line passingCurveLine = _passingCurve.GlobalBaseLine;
            // Limiting the intersector to the host's id means only that element's faces are
            // reported; ReferenceIntersector needs a 3D view, taken here from the active document.
            ReferenceIntersector intersector = new ReferenceIntersector(HostingElement.Id,
                FindReferenceTarget.Face, ActiveDocument.GetView3D());
            IList<ReferenceWithContext> referenceWithContextList =
                intersector.Find(passingCurveLine.GetEndPoint(0), passingCurveLine.Direction);
            List<XYZ> globalPoints1 = referenceWithContextList?.Select(referenceWithContext =>
                referenceWithContext?.GetReference().GlobalPoint).ToList();
            referenceWithContextList =
                intersector.Find(passingCurveLine.GetEndPoint(0), passingCurveLine.Direction.Negate());
            List<XYZ> globalPoints2 = referenceWithContextList?.Select(referenceWithContext =>
                referenceWithContext?.GetReference().GlobalPoint).ToList();
            List<XYZ> globalPoints;
            // Either search may give a null list, in which case the other list is used alone.
            if (globalPoints1 == null)
            {
                globalPoints = globalPoints2;
            }
            else if (globalPoints2 == null)
            {
                globalPoints = globalPoints1;
            }
            else
            {
                globalPoints = globalPoints1.Union(globalPoints2).ToList();
            }
            // Two or fewer hit points are returned as they are, as the end points.
            if (globalPoints?.Count <= 2)
            {
                return globalPoints;
            }

            // With more hits, the pair from ToPairs whose points lie farthest apart is kept as the
            // two end points.
            Tuple<XYZ, XYZ> extremePoints = globalPoints.ToPairs().Aggregate((currentPair, farthestPair) =>
            {
                double currentPairDistance = currentPair.Item1.DistanceTo(currentPair.Item2);
                double farthestPairDistance = farthestPair.Item1.DistanceTo(farthestPair.Item2);
                return currentPairDistance > farthestPairDistance ? currentPair : farthestPair;
            });
            return new List<XYZ> {extremePoints.Item1, extremePoints.Item2};
        }

        /// <summary>
        /// Circles reuse Diameter, so their width and height are equal. Other shapes make the same
        /// fixed-or-auto choice as the diameter, using the subclass's auto height.
        /// </summary>
        private double? GetHeight()
        {
            if (Shape == OpeningShapes.Circle)
            {
                return Diameter;
            }

            if (!_openingSettings.AutoSize)
            {
                return _openingSettings.FixedOpeningHeight;
            }

            return _generalOpeningSettings.AutoSizeRounding
                ? GetAutoHeight()?.RoundTo(_generalOpeningSettings.AutoSizeRoundingResolution)
                : GetAutoHeight();
        }

        /// <summary>
        /// For walls and beams the level normally comes from the curve's reference level. When the
        /// curve is linked, the host's own level is used instead: LevelId for a wall and the family
        /// level parameter for a beam. Plate-like hosts use their LevelId, and other hosts get
        /// null.
        /// </summary>
        private Level GetLevel()
        {
            if (HostingElement.IsWall() || HostingElement.IsBeam())
            {
                if (_passingCurve.IsLinked)
                {
                    return HostingElement.IsWall()
                        ? ActiveDocument.GetElement(HostingElement.LevelId) as Level
                        : ActiveDocument.GetElement(((HostingElement as FamilyInstance)?.get_Parameter(
                            BuiltInParameter.FAMILY_LEVEL_PARAM).AsElementId())) as Level;
                }
                return _passingCurve.MEPCurve.ReferenceLevel;
            }
            if (HostingElement.IsFloor() || HostingElement.IsCeiling() || HostingElement.IsRoof() || HostingElement.IsRoofSoffit())
            {
                return ActiveDocument.GetElement(HostingElement.LevelId) as Level;
            }
            return null;
        }

        /// <summary>
        /// Walls and beams measure from the first end point. Floors, ceilings, roofs and soffits
        /// use the lower end point: end points at Z 10.5 and 10.0 over a level at 10.0 give 0.0.
        /// Reading EndPoints[1] needs two end points to have been found.
        /// </summary>
        private double? GetOffsetToLevel()
        {
            if (HostingElement.IsWall() || HostingElement.IsBeam())
            {
                return EndPoints[0].Z - Level.ProjectElevation;
            }
            if (HostingElement.IsFloor() || HostingElement.IsCeiling() || HostingElement.IsRoof() || HostingElement.IsRoofSoffit())
            {
                XYZ endPoint = EndPoints[0].Z < EndPoints[1].Z ? EndPoints[0] : EndPoints[1];
                return endPoint.Z - Level.ProjectElevation;
            }
            return null;
        }

        /// <summary>
        /// Delegates to the provider with the host and the resolved Shape; OpeningSymbol caches the
        /// result.
        /// </summary>
        private FamilySymbol GetOpeningSymbol()
        {
            return OpeningSymbolProvider.GenerateOpeningSymbol(HostingElement, Shape);
        }

        /// <summary>
        /// Only plate-like hosts crossed by a rectangular or oval curve get a rotation. The axis
        /// runs through the first end point along the cross product of the Y basis and the curve's
        /// width normal, and the angle is the one between those two vectors, from 0 to pi. For
        /// example, a width normal along X gives an axis along -Z and an angle of pi/2.
        /// </summary>
        private Tuple<Line, double> GetRotation()
        {
            if (HostingElement.IsFloor() || HostingElement.IsCeiling() || HostingElement.IsRoof() || HostingElement.IsRoofSoffit())
            {
                ConnectorProfileType profileType = _passingCurve.MEPCurve.GetShape();
                if (profileType == ConnectorProfileType.Rectangular || profileType == ConnectorProfileType.Oval)
                {
                    XYZ reverseZDirection = XYZ.BasisY;
                    XYZ widthNormal = _passingCurve.GetWidthNormal();
                    if (widthNormal == null)
                    {
                        return null;
                    }
                    XYZ normal = reverseZDirection.CrossProduct(widthNormal).Normalize();
                    // A width normal parallel to Y makes the cross product zero, which defines no
                    // axis, so null (no rotation) is returned, as it is when the width normal is
                    // unavailable.
                    if (normal.IsZeroLength())
                    {
                        return null;
                    }
                    Line axis = Line.CreateUnbound(EndPoints[0], normal);
                    double angle = reverseZDirection.AngleTo(widthNormal);
                    return new Tuple<Line, double>(axis, angle);
                }
            }
            return null;
        }

        /// <summary>
        /// Follows the same pattern as GetHeight, using the subclass's auto width; circles return
        /// Diameter.
        /// </summary>
        private double? GetWidth()
        {
            if (Shape == OpeningShapes.Circle)
            {
                return Diameter;
            }
            if (!_openingSettings.AutoSize)
            {
                return _openingSettings.FixedOpeningWidth;
            }
            return _generalOpeningSettings.AutoSizeRounding
                ? GetAutoWidth()?.RoundTo(_generalOpeningSettings.AutoSizeRoundingResolution)
                : GetAutoWidth();
        }
    }
}
