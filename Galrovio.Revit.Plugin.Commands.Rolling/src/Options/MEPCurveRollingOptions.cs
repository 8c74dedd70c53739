/*
 * Holds the settings for one rolling operation; the offset and angle are stored in millimetres and
 * degrees and converted whenever they are read.
 */
using System;
using Autodesk.Revit.DB;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Options
{
    public class MEPCurveRollingOptions
    {   
        /// <summary>
        /// Revit's internal length unit is the foot, so the 1000 mm default gives about 3.28.
        /// </summary>
        public double Offset => UnitUtils.ConvertToInternalUnits(OffsetMm,DisplayUnitType.DUT_MILLIMETERS);
        public double OffsetMm { get; set; } = 1000;

        public bool Reconnect { get; set; } = true;
        public double RollingAngleDeg { get; set; } = 90;

        public double RollingAngleRad => RollingAngleDeg*Math.PI/180;

        public RollingBaseType RollingType { get; set; } = RollingBaseType.Bilateral;
 
        public Reference[] References { get; set; }
        public ElementId ElbowSymbol { get; set; } = ElementId.InvalidElementId;
    }
}
