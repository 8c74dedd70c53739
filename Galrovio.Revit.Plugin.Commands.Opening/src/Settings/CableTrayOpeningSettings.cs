/*
 * Holds cable tray opening settings, taking every default from MEPCurveOpeningSettings unchanged,
 * including the Rectangle opening shape.
 */
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Comparers;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Properties;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Settings
{
    public class CableTrayOpeningSettings : MEPCurveOpeningSettings
    {
    }
}
