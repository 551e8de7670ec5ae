/*
 * Turns a count into a boolean for bindings. A boxed int above zero gives true. Zero, negatives,
 * null and any non-int value, such as a long, give false. Converting back is not supported.
 */
using System.Globalization;

namespace ZALREVIA.Shared.Convertors
{
    public class CountToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                var count = (int)value;
                return count > 0;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
