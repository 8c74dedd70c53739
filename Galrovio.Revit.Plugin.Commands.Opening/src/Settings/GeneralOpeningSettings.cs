/*
 * Holds settings shared by openings: whether auto sizes are rounded, and a rounding step of 10 mm
 * stored in internal units.
 */
using Braletor.Galrovio.Revit.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Settings
{
    public class GeneralOpeningSettings
    {
        public bool AutoSizeRounding { get; set; }

        public double AutoSizeRoundingResolution { get; set; } = 10.0.MillimeterToInternal();
    }
}
