/*
 * Convert between numeric strings and decimal or double values using the invariant culture, so '.'
 * is the decimal separator. The first two parsers strip ',' as a thousands separator, while
 * ParseStringDecimalSimple turns ',' into a decimal point; both format methods give two-decimal
 * strings with ',' grouping.
 */
using System.Globalization;

namespace ZALREVIA.Payments.Utils;

public static class ParsersUtils
{
    //https://learn.microsoft.com/en-us/dotnet/standard/base-types/standard-numeric-format-strings#N
    public static decimal ParseStringDecimal (string stringToParse)
    {
        // Example: "1,234.567" becomes "1234.567", parsed and then rounded to 1234.57.
        var cleanedString = stringToParse.Replace(",", "");
        var decimalParsedString = decimal.Parse(cleanedString, CultureInfo.InvariantCulture);
        // Math.Round defaults to round-half-to-even, so 2.345 becomes 2.34 and 2.355 becomes 2.36.
        var decimalParsedAndFormattedString = Math.Round(decimalParsedString, 2);
        return decimalParsedAndFormattedString;
    }

    /// <summary>
    /// String to double.
    /// </summary>
    public static double ParseStringDouble(string stringToParse)
	{
		var cleanedString = stringToParse.Replace(",", "");
		var decimalParsedString = double.Parse(cleanedString, CultureInfo.InvariantCulture);
		return decimalParsedString;
	}

    /// <summary>
    /// Extra steps to ensure that network serialization saved decimal values correctly and no '.' characters are replced with ','.
    /// </summary>
	public static decimal ParseStringDecimalSimple(string stringToParse)
	{
		// Example: "12,5" becomes "12.5" and parses as 12.5, but "1,234.5" becomes "1.234.5" and
		// throws a FormatException.
		var cleanedString = stringToParse.Replace(",", ".");
		var parsedDecimal = decimal.Parse(cleanedString, CultureInfo.InvariantCulture);
		return parsedDecimal;
	}

    public static string FormatDecimal(decimal numberToFormat)
	{
		// Example: 1234.5 formats as "1,234.50".
		return numberToFormat.ToString("N2", CultureInfo.InvariantCulture);
	}

	public static string FormatDouble(double numberToFormat)
	{
		return numberToFormat.ToString("N2", CultureInfo.InvariantCulture);
	}
}
