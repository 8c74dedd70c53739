/*
 * Turns a bound value into a bool by comparing it as an integer with the ConverterParameter, using
 * the operator chosen by ComparisonType; for example, value 3 with parameter "5" under LessThan
 * gives true.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Braletor.Galrovio.UI.Converters
{
    public class IntegerComparisonConverter : IValueConverter
    {
        public ComparisonType ComparisonType { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // System.Convert treats null as 0, parses strings, and rounds fractions to even, so
            // 2.5 becomes 2; text that is not an integer throws.
            int entity = System.Convert.ToInt32(value);
            int threshold = System.Convert.ToInt32(parameter);

            switch (ComparisonType)
            {
                case ComparisonType.LessThanOrEqualTo:
                    return entity <= threshold;
                case ComparisonType.LessThan:
                    return entity < threshold;
                case ComparisonType.EqualTo:
                    return entity == threshold;
                case ComparisonType.MoreThan:
                    return entity > threshold;
                case ComparisonType.MoreThanOrEqualTo:
                    return entity >= threshold;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
