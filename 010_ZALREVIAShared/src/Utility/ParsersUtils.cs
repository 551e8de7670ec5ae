/*
 * Converts between numeric strings and numbers with the invariant culture, where the dot is the
 * decimal mark.
 */
using System;
using System.Globalization;

namespace ZALREVIA.Shared.Utility
{
    internal static class ParsersUtils
    {
        public static decimal ParseStringDecimal(string stringToParse)
        {
            // Commas are dropped as thousands separators: "1,234.567" parses to 1234.567, then
            // rounds to 1234.57.
            return Math.Round(decimal.Parse(stringToParse.Replace(",", ""), CultureInfo.InvariantCulture), 2);
        }

        public static double ParseStringDouble(string stringToParse)
        {
            return double.Parse(stringToParse.Replace(",", ""), CultureInfo.InvariantCulture);
        }

        public static decimal ParseStringDecimalSimple(string stringToParse)
        {
            // Here a comma becomes the decimal mark instead: "12,5" gives 12.5, unrounded.
            return decimal.Parse(stringToParse.Replace(",", "."), CultureInfo.InvariantCulture);
        }

        public static string FormatDecimal(decimal numberToFormat)
        {
            // N2 gives grouping and two decimals: 1234.5 becomes "1,234.50".
            return numberToFormat.ToString("N2", CultureInfo.InvariantCulture);
        }

        public static string FormatDouble(double numberToFormat)
        {
            return numberToFormat.ToString("N2", CultureInfo.InvariantCulture);
        }
    }
}
