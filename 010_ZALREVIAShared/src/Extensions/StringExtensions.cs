/*
 * Extension helpers for strings: case changes, dropping one leading space or surrounding quote,
 * removing accents, and prefix checks on identifier strings. Several return an empty string or
 * false on null or empty input. FirstCharToUpper throws instead.
 */
using System.Globalization;
using System.Text;

namespace ZALREVIA.Shared.Extensions;

public static class StringExtensions
{
    public static string FirstCharToUpper(this string input)
    {
        switch (input)
        {
            case null: throw new ArgumentNullException(nameof(input));
            case "": throw new ArgumentException($"{nameof(input)} cannot be empty", nameof(input));
            default:
                // Only the first character is upper-cased; the rest is kept, so "hello World"
                // becomes "Hello World".
                var result = input.First().ToString().ToUpper() + input[1..];
                return result;
        }
    }

    public static string UpperFirst(this string str)
    {
        if (string.IsNullOrEmpty(str))
            return string.Empty;
        // Unlike FirstCharToUpper, the rest is lower-cased, so "hELLO" gives "Hello".
        return str.Substring(0, 1).ToUpper() + str.Substring(1, str.Length - 1).ToLower();
    }


    public static string RemoveSpaceFromStart(this string str)
    {
        if (string.IsNullOrEmpty(str))
            return string.Empty;
        // Drops at most one leading space, so "  a" becomes " a".
        return string.Equals(" ", str.Substring(0, 1)) ? str.Substring(1, str.Length - 1) : str;
    }

    public static bool IsIdnp(this string str)
    {
        if (string.IsNullOrEmpty(str))
            return false;

        // Checks the prefix only: a first character 2 or the two characters 09. Length and digits
        // are not checked.
        return !string.IsNullOrEmpty(str) && (str.StartsWith('2') || str.StartsWith("09"));
    }

    public static bool IsIdno(this string str)
    {
        if (string.IsNullOrEmpty(str))
            return false;

        // True for any non-empty string starting with 1, with no further checks.
        return !string.IsNullOrEmpty(str) && str.StartsWith('1');
    }

    public static string RemoveDittoMarksFromStartEnd(this string str)
    {
        if (string.IsNullOrEmpty(str))
            return string.Empty;

        // Removes at most one quote from each end, each end checked on its own. A lone quote
        // becomes empty, and the length check keeps the second step from failing then.
        string result = string.Equals("\"", str.Substring(0, 1)) ? str.Substring(1, str.Length - 1) : str;
        result = result.Length > 0 && string.Equals("\"", result.Substring(result.Length - 1, 1))
            ? result.Substring(0, result.Length - 1)
            : result;
        return result;
    }

    public static string RemoveDiacritics(this string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return input;
        }

        // FormD splits an accented letter into a base letter plus combining marks, which the loop
        // drops, so "ă" becomes "a". The result is left decomposed.
        var normalizedString = input.Normalize(NormalizationForm.FormD); // Normalize to decompose accented characters
        var stringBuilder = new StringBuilder();

        foreach (var c in normalizedString)
        {
            var unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(c);
            if (unicodeCategory != UnicodeCategory.NonSpacingMark)
            {
                stringBuilder.Append(c);
            }
        }

        return stringBuilder.ToString();
    }

    public static bool IsNotNullOrEmpty(this string str) => !string.IsNullOrEmpty(str);
    public static bool IsNullOrEmpty(this string str) => string.IsNullOrEmpty(str);
    /// <summary>
    /// Both sides go through ToLower with the current culture first, so a null on either side
    /// throws.
    /// </summary>
    public static bool IsEquals(this string str, string strToCompare) => string.Equals(str.ToLower(), strToCompare.ToLower());

}
