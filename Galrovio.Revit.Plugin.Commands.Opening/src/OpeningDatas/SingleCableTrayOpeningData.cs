/*
 * Sizes and shapes an opening around one cable tray, filling the base class's auto-size, shape and
 * type-name hooks from the tray's width, height and the cable-tray settings.
 */
using System;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Settings;
using Autodesk.Revit.DB;

namespace Braletor.Galrovio.Revit.Plugin.Commands.OpeningDatas
{
    internal class SingleCableTrayOpeningData : SingleMEPCurveOpeningData
    {
        private readonly CableTrayOpeningSettings _cableTrayOpeningSettings;
        private readonly GenericCableTray _passingCableTray;

        public SingleCableTrayOpeningData

        (

            Element hostingElement,

            GenericCableTray passingCableTray,

            CableTrayOpeningSettings cableTrayOpeningSettings,

            GeneralOpeningSettings generalOpeningSettings
        ) :
            base(hostingElement, passingCableTray, cableTrayOpeningSettings, generalOpeningSettings)
        {
            _passingCableTray = passingCableTray;
            _cableTrayOpeningSettings = cableTrayOpeningSettings;
        }

        /// <summary>
        /// The circle must enclose the tray's rectangular section, so it takes the diagonal plus
        /// the margin on both sides: width 0.5, height 0.3 and margin 0.1 give sqrt(0.34) ≈ 0.583 +
        /// 0.2 ≈ 0.783.
        /// </summary>
        protected override double? GetAutoDiameter()
        {
            return Math.Sqrt(Math.Pow(_passingCableTray.CableTray.Width, 2) +
                             Math.Pow(_passingCableTray.CableTray.Height, 2)) +
                   2 * _cableTrayOpeningSettings.AutoSizeMargin;
        }

        /// <summary>
        /// The margin is added on both sides, so a tray 0.3 high with margin 0.1 gets 0.5; width
        /// works the same way.
        /// </summary>
        protected override double? GetAutoHeight()
        {
            return _passingCableTray.CableTray.Height + 2 * _cableTrayOpeningSettings.AutoSizeMargin;
        }

        protected override double? GetAutoWidth()
        {
            return _passingCableTray.CableTray.Width + 2 * _cableTrayOpeningSettings.AutoSizeMargin;
        }

        /// <summary>
        /// Auto resolves to Rectangle, and any explicit shape passes through unchanged.
        /// </summary>
        protected override OpeningShapes? GetShape()
        {
            if (_cableTrayOpeningSettings.OpeningShape == OpeningShapes.Auto)
            {
                return OpeningShapes.Rectangle;
            }

            return _cableTrayOpeningSettings.OpeningShape;
        }

        /// <summary>
        /// Returns a fixed type-name string, which is cached through the base TypeName property.
        /// </summary>
        protected override string GetTypeName()
        {
            return "电缆桥架洞口";
        }
    }
}
