/*
 * Maps a break mode to the display label written into the feedback options.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Options
{
    public static class BreakingTypesExtensions
    {
        public static string AsString(this BreakingTypes breakingType)
        {
            switch (breakingType)
            {
                case BreakingTypes.BreakAtOnePoint:
                    return "一点打断";
                case BreakingTypes.BreakBetweenTwoPoints:
                    return "两点打断";
                // Reached only by a value outside the two members, such as (BreakingTypes)5, which
                // leaves breakingType null.
                default:
                    return null;
            }
        }
    }
}
