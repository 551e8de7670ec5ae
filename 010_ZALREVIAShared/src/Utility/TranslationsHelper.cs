/*
 * Switches the app language: one culture is applied to the current thread, to the defaults for new
 * threads and to the Translations resources, then the code is saved under the "language"
 * preference.
 */
using System.Globalization;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.Shared.Utility;
public static class TranslationsHelper
{
    public static void InitTranslations()
    {
    }

    public static void UpdateLanguage(string languageCode)
    {
        var cultureInfo = new CultureInfo(languageCode);
        Thread.CurrentThread.CurrentUICulture = cultureInfo;
        Thread.CurrentThread.CurrentCulture = cultureInfo;
        CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
        CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
        Translations.Culture = cultureInfo;
        Preferences.Set("language", languageCode);
    }

    private static string GetLanguageCode(string code)
    {
        // Substring matching, with ro checked before ru: "ro-RO" gives "ro", and anything matching
        // neither gives "en".
        if (code.Contains("ro"))
        {
            return "ro";
        }

        if (code.Contains("ru"))
        {
            return "ru";
        }

        return "en";
    }
}
