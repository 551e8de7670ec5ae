/*
 * Pick text matching the language stored in preferences under "language", which reads as "ro" when
 * unset. One method returns the matching field of a LocalizedObject; the other maps the same
 * setting to a two-letter code.
 */
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models;

namespace ZALREVIA.Payments.Utils;

public static class TranslationUtils
{
    public static string GetTranslatedField(LocalizedObject field)
    {
        var fieldValue = "";
        var language = Preferences.Get("language", "ro");
        if (language == "ro")
        {
            fieldValue = field.Romanian;
        }
        else if(language == "ru") {
            fieldValue = field.Russian;
        }
        else
        {
            // Any stored value other than "ro" or "ru" selects English.
            fieldValue = field.English;
        }
        // A null translation falls back to the Romanian field, which may itself be null.
        return fieldValue ?? field.Romanian;
    }

    public static string GetCurrentLanguageCodeForMaibForm()
    {
        string currentLanguageCode = "rm";
        var language = Preferences.Get("language", "ro");
        if (language == "ro")
        {
            currentLanguageCode = "ro";
        }
        else if (language == "ru")
        {
            currentLanguageCode = "ru";
        }
        else
        {
            // As with field selection, any language other than "ro" or "ru" yields "en".
            currentLanguageCode = "en";
        }
        return currentLanguageCode;
    }
}
