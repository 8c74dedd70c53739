/*
 * The two break modes: at a single point, or between two points.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Options
{
    public enum BreakingTypes
    {
        BreakAtOnePoint,
        BreakBetweenTwoPoints
    }
}
