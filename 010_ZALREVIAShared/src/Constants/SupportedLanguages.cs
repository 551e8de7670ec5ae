/*
 * Lists the offered languages, each with a culture code, a display name in that language and a
 * flag image. The flag images are created when the class is first touched.
 */
using ZALREVIA.Shared.Models;

namespace ZALREVIA.Shared.Constants
{
    public static class SupportedLanguages
    {
        public static readonly List<LanguageModel> Languages = new()
        {
            new LanguageModel { Code = "en", DisplayName = "English", ImageSource = ImageSource.FromFile("us_flag.png") },
            new LanguageModel { Code = "ro", DisplayName = "Română", ImageSource = ImageSource.FromFile("ro_flag.png") },
                        new LanguageModel { Code = "ru", DisplayName = "Русский", ImageSource = ImageSource.FromFile("ru_flag.png") }
        };
    }
}
