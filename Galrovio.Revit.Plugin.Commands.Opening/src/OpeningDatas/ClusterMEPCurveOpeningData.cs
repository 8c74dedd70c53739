/*
 * Describes one opening cut through a wall, beam, floor, ceiling, roof or soffit for a group of
 * MEP curves that pass through it together. Each public property is computed on first read by its
 * Get method and stored in a nullable backing field, so later reads reuse it; a getter whose
 * result is null is recomputed on every read. Shape drives the others: Diameter, Height and Width
 * branch on it, and the automatic sizes take enclosure measurements from the abstract methods a
 * subclass provides and widen them by the cluster margin. Settings are read when a value is first
 * computed, so cached values do not follow later changes to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Braletor.Galrovio.Revit.Entities;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Settings;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;

namespace Braletor.Galrovio.Revit.Plugin.Commands.OpeningDatas
{
    internal abstract class ClusterMEPCurveOpeningData : RevitContextObject, IOpeningData
    {
        protected readonly Element HostingElement;
        /// <summary>
        /// Curves treated as one cluster; the intersection face must overlap all of them, and for
        /// walls and beams the first one decides the level.
        /// </summary>
        protected readonly List<GenericMEPCurve> PassingCurves;

        private readonly ClusterOpeningSettings _clusterOpeningSettings;
        private readonly GeneralOpeningSettings _generalOpeningSettings;

        protected ClusterMEPCurveOpeningData(Element hostingElement, List<GenericMEPCurve> passingCurves,
            ClusterOpeningSettings clusterOpeningSettings, GeneralOpeningSettings generalOpeningSettings)
        {
            HostingElement = hostingElement;
            PassingCurves = passingCurves;
            _clusterOpeningSettings = clusterOpeningSettings;
            _generalOpeningSettings = generalOpeningSettings;
        }

        /// <summary>
        /// A cluster opening gets no casing symbol, and Rotation likewise always returns null.
        /// </summary>
        public FamilySymbol CasingSymbol
        {
            get { return null; }
        }

        public double? Diameter
        {
            get
            {
                return _diameter ?? (_diameter = GetDiameter());
            }
        }


        public List<XYZ> EndPoints
        {
            get
            {
                return _endPoints ?? (_endPoints = GetEndPoints());
            }
        }

        /// <summary>
        /// When GetHeight yields null, -1 is cached and returned instead; Width follows the same
        /// rule.
        /// </summary>
        public double Height
        {
            get
            {
                return _height ?? (_height = GetHeight() ?? -1).Value;
            }
        }

        public Level Level
        {
            get
            {
                return _level ?? (_level = GetLevel());
            }
        }

        public double? OffsetToLevel
        {
            get
            {
                return _offsetToLevel ?? (_offsetToLevel = GetOffsetToLevel());
            }
        }

        public FamilySymbol OpeningSymbol
        {
            get
            {
                return _openingSymbol ?? (_openingSymbol = GetOpeningSymbol());
            }
        }

        public Tuple<Line, double> Rotation
        {
            get { return null; }
        }

        public OpeningShapes Shape
        {
            get
            {
                // A null shape falls back to OpeningShapes.Invalid, which is then cached like any
                // other value.
                return _shape ?? (_shape = GetShape() ?? OpeningShapes.Invalid).Value;
            }
        }

        /// <summary>
        /// The same fixed name is returned for every cluster opening, whatever the host or curves.
        /// </summary>
        public string TypeName
        {
            get { return "综合洞口"; }
        }

        public double Width
        {
            get
            {
                return _width ?? (_width = GetWidth() ?? -1).Value;
            }
        }

        protected Face IntersectionFace
        {
            get
            {
                return _intersectionFace ?? (_intersectionFace = GetIntersectionFace());
            }
        }

        /// <summary>
        /// Resolved from the service container on first read unless a provider was assigned through
        /// the setter beforehand.
        /// </summary>
        protected IOpeningSymbolProvider OpeningSymbolProvider
        {
            get { return _openingSymbolProvider ?? (_openingSymbolProvider = Container.GetService<IOpeningSymbolProvider>()); }
            set { _openingSymbolProvider = value; }
        }

        /// <summary>
        /// The four Enclosure properties cache the measurements a subclass supplies, which the auto
        /// sizes then widen by the margin.
        /// </summary>
        private double EnclosureDiameter
        {
            get { return _enclosureDiameter ?? (_enclosureDiameter = GetEnClosureDiameter()).Value; }
        }

        private Tuple<double, double> EnclosureEllipseWidthAndHeight
        {
            get { return _enclosureEllipseWidthAndHeight ?? (_enclosureEllipseWidthAndHeight = GetEnclosureEllipseWidthAndHeight()); }
        }

        private double EnclosureHeight
        {
            get { return _enclosureHeight ?? (_enclosureHeight = GetEnclosureHeight()).Value; }
        }

        private double EnclosureWidth
        {
            get { return _enclosureWidth ?? (_enclosureWidth = GetEnclosureWidth()).Value; }
        }

        private double? _diameter;
        private double? _enclosureDiameter;
        private Tuple<double, double> _enclosureEllipseWidthAndHeight;
        private double? _enclosureHeight;
        private double? _enclosureWidth;
        private List<XYZ> _endPoints;
        private double? _height;
        private Face _intersectionFace;
        private Level _level;
        private double? _offsetToLevel;
        private FamilySymbol _openingSymbol;
        private IOpeningSymbolProvider _openingSymbolProvider;
        private OpeningShapes? _shape;
        private double? _width;

        /// <summary>
        /// Each of these is called at most once per instance while its result is non-null, because
        /// the properties above cache it.
        /// </summary>
        protected abstract double GetEnClosureDiameter();
        protected abstract Tuple<double, double> GetEnclosureEllipseWidthAndHeight();
        protected abstract double GetEnclosureHeight();
        protected abstract double GetEnclosureWidth();
        protected abstract List<XYZ> GetEndPoints();

        /// <summary>
        /// Grows the enclosure by the margin on both sides, e.g. an enclosure diameter of 1.0 with
        /// AutoSizeMargin 0.1 gives 1.2.
        /// </summary>
        private double? GetAutoDiameter()
        {
            return EnclosureDiameter + 2 * _clusterOpeningSettings.AutoSizeMargin;
        }

        /// <summary>
        /// Ellipse openings take their height from the second item of the ellipse pair and other
        /// shapes from EnclosureHeight; GetAutoWidth mirrors this with the first item and
        /// EnclosureWidth.
        /// </summary>
        private double? GetAutoHeight()
        {
            return Shape == OpeningShapes.Ellipse
                ? EnclosureEllipseWidthAndHeight.Item2 + 2 * _clusterOpeningSettings.AutoSizeMargin
                : EnclosureHeight + 2 * _clusterOpeningSettings.AutoSizeMargin;
        }

        private double? GetAutoWidth()
        {
            return Shape == OpeningShapes.Ellipse
                ? EnclosureEllipseWidthAndHeight.Item1 + 2 * _clusterOpeningSettings.AutoSizeMargin
                : EnclosureWidth + 2 * _clusterOpeningSettings.AutoSizeMargin;
        }

        /// <summary>
        /// Only circles have a diameter: with AutoSize on, the margin-grown enclosure diameter is
        /// used, passed through RoundTo with AutoSizeRoundingResolution when AutoSizeRounding is
        /// set; otherwise the fixed diameter setting applies. Other shapes get null.
        /// </summary>
        private double? GetDiameter()
        {
            if (Shape == OpeningShapes.Circle)
            {
                return
                    _clusterOpeningSettings.AutoSize
                        ? _generalOpeningSettings.AutoSizeRounding
                            ? (GetAutoDiameter() ?? 0).RoundTo(_generalOpeningSettings.AutoSizeRoundingResolution)
                            : GetAutoDiameter()
                        : _clusterOpeningSettings.FixedOpeningDiameter;
            }

            return null;
        }

        /// <summary>
        /// Circles reuse Diameter, so height and width both equal it; other shapes pick the auto
        /// height (optionally rounded) or the fixed height, in the same way GetDiameter does.
        /// </summary>
        private double? GetHeight()
        {
            if (Shape == OpeningShapes.Circle)
            {
                return Diameter;
            }
            return
                _clusterOpeningSettings.AutoSize
                    ? _generalOpeningSettings.AutoSizeRounding
                        ? (GetAutoHeight() ?? 0).RoundTo(_generalOpeningSettings.AutoSizeRoundingResolution)
                        : GetAutoHeight()
                    : _clusterOpeningSettings.FixedOpeningHeight;
        }

        /// <summary>
        /// Takes the first face of the host geometry, read with default Options, that overlaps the
        /// base line of every passing curve; null when no face meets all of them. With an empty
        /// curve list, All is true, so the first face is returned.
        /// </summary>
        private Face GetIntersectionFace()
        {
            return HostingElement.get_Geometry(new Autodesk.Revit.DB.Options())
                .Filter<Face>()
                .FirstOrDefault(face => PassingCurves.All(passingCurve => face.Intersect(passingCurve.GlobalBaseLine) == SetComparisonResult.Overlap));
        }

        /// <summary>
        /// For walls and beams, the level comes from the first passing curve. With no curve the
        /// result is null. A linked curve uses the host's own level: LevelId for walls, or the
        /// reference level parameter for a beam family instance. A local curve uses its MEPCurve
        /// reference level. Floors, ceilings, roofs and soffits use the host LevelId, and any other
        /// host gets null.
        /// </summary>
        private Level GetLevel()
        {
            if (HostingElement.IsWall() || HostingElement.IsBeam())
            {
                var passingCurve = PassingCurves.FirstOrDefault();
                if (passingCurve == null)
                {
                    return null;
                }
                if (passingCurve.IsLinked)
                {
                    return HostingElement.IsWall()
                        ? ActiveDocument.GetElement(HostingElement.LevelId) as Level
                        : ActiveDocument.GetElement((HostingElement as FamilyInstance)?.get_Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM).AsElementId()) as Level;
                }
                return passingCurve.MEPCurve?.ReferenceLevel;
            }
            if (HostingElement.IsFloor() || HostingElement.IsCeiling() || HostingElement.IsRoof() || HostingElement.IsRoofSoffit())
            {
                return ActiveDocument.GetElement(HostingElement.LevelId) as Level;
            }
            return null;
        }

        /// <summary>
        /// Only beams get an offset: the Z of the first end point minus the level's project
        /// elevation, e.g. Z 12.5 over elevation 10.0 gives 2.5. This expects Level and at least
        /// one end point to exist.
        /// </summary>
        private double? GetOffsetToLevel()
        {
            if (HostingElement.IsBeam())
            {
                return EndPoints[0].Z - Level.ProjectElevation;
            }
            return null;
        }

        /// <summary>
        /// Reads Shape, so the symbol follows whatever shape the settings resolve to.
        /// </summary>
        private FamilySymbol GetOpeningSymbol()
        {
            return OpeningSymbolProvider.GenerateOpeningSymbol(HostingElement, Shape);
        }

        private OpeningShapes? GetShape()
        {
            // Auto resolves to Rectangle; an explicit shape setting passes through unchanged.
            return _clusterOpeningSettings.OpeningShape == OpeningShapes.Auto ? OpeningShapes.Rectangle : _clusterOpeningSettings.OpeningShape;
        }

        private double? GetWidth()
        {
            if (Shape == OpeningShapes.Circle)
            {
                return Diameter;
            }

            return
                _clusterOpeningSettings.AutoSize
                    ? _generalOpeningSettings.AutoSizeRounding
                        ? (GetAutoWidth() ?? 0).RoundTo(_generalOpeningSettings.AutoSizeRoundingResolution)
                        : GetAutoWidth()
                    : _clusterOpeningSettings.FixedOpeningWidth;
        }
    }
}
