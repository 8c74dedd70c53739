/*
 * Holds duct opening settings, which match the base MEP curve settings except that the opening
 * shape defaults to Auto instead of Rectangle.
 */
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Comparers;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Properties;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Settings
{
    public class DuctOpeningSettings : MEPCurveOpeningSettings
    {
        public override OpeningShapes OpeningShape { get; set; } = OpeningShapes.Auto;
    }
}
