/*
 * Describes one selectable language: its code, display name and an image to show.
 */
using LocalizationResourceManager.Maui;

namespace ZALREVIA.Shared.Models
{
    public class LanguageModel
    {
        public string Code { get; set; }
        public string DisplayName { get; set; }
        public ImageSource ImageSource { get; set; }
    }
}
