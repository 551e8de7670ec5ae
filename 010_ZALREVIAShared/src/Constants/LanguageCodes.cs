/*
 * Two-letter codes for the three languages the app uses.
 */
namespace ZALREVIA.Shared.Constants;

public static class LanguageCodes
{
    public const string EN = "en";
    public const string RO = "ro";
    public const string RU = "ru";
}
