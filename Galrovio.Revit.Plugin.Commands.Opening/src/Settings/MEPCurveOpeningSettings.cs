/*
 * Holds the base settings for openings around MEP curves. By default, auto sizing is on with a 50
 * mm margin and the shape is rectangular. The fixed sizes default to a 400 mm diameter and a 400
 * by 200 mm rectangle. Each host kind (beam, plates, wall) and shape has its own casing family
 * name, and every one defaults to the resource value for no casing.
 */
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Comparers;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Properties;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Settings
{
    public abstract class MEPCurveOpeningSettings
    {
        public bool AutoSize { get; set; } = true;

        /// <summary>
        /// Stored in internal units, so 50 mm is converted with MillimeterToInternal rather than
        /// kept as 50.
        /// </summary>
        public double AutoSizeMargin { get; set; } = 50.0.MillimeterToInternal();

        public string BeamCircleCasingSymbolFamilyName { get; set; } = Resources.nameof_casing_none;

        public string BeamEllipseCasingSymbolFamilyName { get; set; } = Resources.nameof_casing_none;

        public string BeamRectangleCasingSymbolFamilyName { get; set; } = Resources.nameof_casing_none;

        /// <summary>
        /// 以内部单位（英尺）表示
        /// </summary>
        public double FixedOpeningDiameter { get; set; } = 400.0.MillimeterToInternal();

        /// <summary>
        /// 以内部单位（英尺）表示
        /// </summary>
        public double FixedOpeningHeight { get; set; } = 200.0.MillimeterToInternal();

        /// <summary>
        /// 以内部单位（英尺）表示
        /// </summary>
        public double FixedOpeningWidth { get; set; } = 400.0.MillimeterToInternal();

        /// <summary>
        /// Declared virtual so that subclasses can override the default shape, as the pipe and duct
        /// settings do.
        /// </summary>
        public virtual OpeningShapes OpeningShape { get; set; } = OpeningShapes.Rectangle;

        public string PlatesCircleCasingSymbolFamilyName { get; set; } = Resources.nameof_casing_none;

        public string PlatesEllipseCasingSymbolFamilyName { get; set; } = Resources.nameof_casing_none;

        public string PlatesRectangleCasingSymbolFamilyName { get; set; } = Resources.nameof_casing_none;

        public string WallCircleCasingSymbolFamilyName { get; set; } = Resources.nameof_casing_none;

        public string WallEllipseCasingSymbolFamilyName { get; set; } = Resources.nameof_casing_none;

        public string WallRectangleCasingSymbolFamilyName { get; set; } = Resources.nameof_casing_none;
    }
}
