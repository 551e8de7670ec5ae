/*
 * Binding converter that shows a value's text as space-separated groups of four characters;
 * converting back always yields null.
 */
namespace ZALREVIA.Shared.Utility;

public class SeparatorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (targetType != typeof(string))
        {
            throw new InvalidOperationException("The target must be a string");
        }
        else if (value != null)
        {
            // Length / 4 truncates, so only whole groups appear: "123456789" becomes "1234 5678".
            return string.Join(" ", Enumerable.Range(0, value.ToString().Length / 4).Select(i => value.ToString().Substring(i * 4, 4)));
        }

        return string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return null;
    }
}
