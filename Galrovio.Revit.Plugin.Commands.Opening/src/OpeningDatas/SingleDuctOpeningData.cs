/*
 * Opening data for a single duct passing through a host, with the opening's size and shape taken
 * from the duct's connector profile. The profile is read through DuctShape, and it steers both the
 * shape choice and each automatic size, which is widened by the duct margin on both sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Settings;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;

namespace Braletor.Galrovio.Revit.Plugin.Commands.OpeningDatas
{
    internal class SingleDuctOpeningData : SingleMEPCurveOpeningData
    {
        private readonly DuctOpeningSettings _ductOpeningSettings;

        private readonly GenericDuct _passingDuct;

        /// <summary>
        /// Invalid serves as the not-yet-read marker, so a duct whose profile is itself Invalid is
        /// queried again on every read.
        /// </summary>
        private ConnectorProfileType _ductShape = ConnectorProfileType.Invalid;

        public SingleDuctOpeningData(Element hostingElement, GenericDuct passingDuct, DuctOpeningSettings ductOpeningSettings, GeneralOpeningSettings generalOpeningSettings)
            : base(hostingElement, passingDuct, ductOpeningSettings, generalOpeningSettings)
        {
            _passingDuct = passingDuct;
            _ductOpeningSettings = ductOpeningSettings;
        }

        private ConnectorProfileType DuctShape
        {
            get
            {
                return _ductShape != ConnectorProfileType.Invalid ? _ductShape : (_ductShape = _passingDuct.Duct.GetShape());
            }
        }

        /// <summary>
        /// Round ducts use their diameter, oval ducts the larger of width and height, and
        /// rectangular ducts their diagonal; e.g. a 0.6 by 0.8 rectangle with margin 0.1 gives
        /// sqrt(0.36 + 0.64) + 0.2 = 1.2. Other profiles give null.
        /// </summary>
        protected override double? GetAutoDiameter()
        {
            if (DuctShape == ConnectorProfileType.Round)
            {
                return _passingDuct.Duct.Diameter + 2 * _ductOpeningSettings.AutoSizeMargin;
            }
            if (DuctShape == ConnectorProfileType.Oval)
            {
                return new List<double> { _passingDuct.Duct.Width, _passingDuct.Duct.Height }.Max() + 2 * _ductOpeningSettings.AutoSizeMargin;
            }
            if (DuctShape == ConnectorProfileType.Rectangular)
            {
                return Math.Sqrt(Math.Pow(_passingDuct.Duct.Width, 2) + Math.Pow(_passingDuct.Duct.Height, 2)) +
                       2 * _ductOpeningSettings.AutoSizeMargin;
            }
            return null;
        }

        /// <summary>
        /// Round ducts use the diameter for both height and width. Rectangular and oval ducts use
        /// their own height here and their own width in GetAutoWidth. Any other profile gives null.
        /// </summary>
        protected override double? GetAutoHeight()
        {
            if (DuctShape == ConnectorProfileType.Round)
            {
                return _passingDuct.Duct.Diameter + 2 * _ductOpeningSettings.AutoSizeMargin;
            }
            if (DuctShape == ConnectorProfileType.Rectangular || DuctShape == ConnectorProfileType.Oval)
            {
                return _passingDuct.Duct.Height + 2 * _ductOpeningSettings.AutoSizeMargin;
            }
            return null;
        }

        protected override double? GetAutoWidth()
        {
            if (DuctShape == ConnectorProfileType.Round)
            {
                return _passingDuct.Duct.Diameter + 2 * _ductOpeningSettings.AutoSizeMargin;
            }
            if (DuctShape == ConnectorProfileType.Rectangular || DuctShape == ConnectorProfileType.Oval)
            {
                return _passingDuct.Duct.Width + 2 * _ductOpeningSettings.AutoSizeMargin;
            }
            return null;
        }

        /// <summary>
        /// An explicit shape setting wins; Auto maps rectangular to Rectangle, oval to Ellipse,
        /// round to Circle, and any other profile to Rectangle.
        /// </summary>
        protected override OpeningShapes? GetShape()
        {
            if (_ductOpeningSettings.OpeningShape != OpeningShapes.Auto)
            {
                return _ductOpeningSettings.OpeningShape;
            }

            switch (DuctShape)
            {
                case ConnectorProfileType.Rectangular:
                    return OpeningShapes.Rectangle;
                case ConnectorProfileType.Oval:
                    return OpeningShapes.Ellipse;
                case ConnectorProfileType.Round:
                    return OpeningShapes.Circle;
                default:
                    return OpeningShapes.Rectangle;
            }
        }

        /// <summary>
        /// Builds the name from the display value of the duct type parameter followed by a fixed
        /// suffix.
        /// </summary>
        protected override string GetTypeName()
        {
            return _passingDuct.Duct.get_Parameter(BuiltInParameter.RBS_DUCT_TYPE_PARAM).AsValueString() + "洞口";
        }
    }
}
