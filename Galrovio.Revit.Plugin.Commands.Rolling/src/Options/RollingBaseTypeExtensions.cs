/*
 * Maps each rolling base type to a fixed Chinese label used in feedback.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Options
{
    public static class RollingBaseTypeExtensions
    {
        public static string AsString(this RollingBaseType rollingBaseType)
        {
            switch (rollingBaseType)
            {
                case RollingBaseType.Unilateral:
                    return "一点弯翻";
                case RollingBaseType.Bilateral:
                    return "两点弯翻";
                case RollingBaseType.Multilateral:
                    return "多点弯翻";
                // Any other value gives null, and the feedback type then carries that null.
                default:
                    return null;
            }
        }
    }
}
