/*
 * User settings for the break command; a new instance breaks between two points and has a reserved
 * space of zero.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Options
{
    public class BreakMEPCurveCommandOptions
    {
        public double SpaceReservedForBreakAtOnePoint { get; set; }
        public BreakingTypes BreakingType { get; set; } = BreakingTypes.BreakBetweenTwoPoints;
    }
}
