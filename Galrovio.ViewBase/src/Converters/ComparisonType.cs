/*
 * Comparison operators whose sign gives direction: negative less, positive more.
 */
namespace Braletor.Galrovio.UI.Converters
{
    public enum ComparisonType
    {
        LessThanOrEqualTo = -2,
        LessThan = -1,
        EqualTo = 0,
        MoreThan = 1,
        MoreThanOrEqualTo = 2
    }
}
