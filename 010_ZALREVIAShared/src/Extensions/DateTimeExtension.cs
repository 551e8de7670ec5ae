/*
 * Formats a date as two-digit day, two-digit month and four-digit year separated by dots, with no
 * time part.
 */
namespace ZALREVIA.Shared.Extensions;

public static class DateTimeExtension
{
    public static string ToDateTime(this DateTime dt)
    {
        return dt.ToString(DateTimeFormat);
    }

    private static string DateTimeFormat = "dd.MM.yyyy";
}
