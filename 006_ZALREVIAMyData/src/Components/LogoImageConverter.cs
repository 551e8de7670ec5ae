using System.Globalization;

namespace ZALREVIA.MyData.Src.Components;

/// <summary>
/// Shows a property card's mark for a flag that is set, and nothing for one that is not.
/// </summary>
public class LogoImageConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is true ? ImageSource.FromFile("ic_verified_circle.png") : null;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
