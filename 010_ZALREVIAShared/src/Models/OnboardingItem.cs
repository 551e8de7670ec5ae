/*
 * Holds one onboarding page: an id, a localized title and description, an image name and a colour.
 */
using LocalizationResourceManager.Maui;

namespace ZALREVIA.Shared.Models
{
    public class OnboardingItem
    {
        public int Id { get; set; }
        public LocalizedString Title { get; set; }
        public LocalizedString Description { get; set; }


        public string OnboardingImage { get; set; }
        public Color OnboardingColor { get; set; }

    }
}
