/*
 * Carousel banner payload, deserialized with System.Text.Json, plus JsonIgnore'd computed
 * properties that turn raw fields into display values. Logo and Image arrive as Base64 strings and
 * are decoded into stream-backed image sources, and empty or undecodable data yields null rather
 * than an exception. Description is a three-language LocalizedResource, and the text is picked by
 * the stored "language" preference. Colour falls back to a light grey when it is missing.
 */
using System;
using System.IO;
using System.Text.Json.Serialization;
using Microsoft.Maui.Controls;

namespace ZALREVIA.Shared.Networking.Models.Banners.ResponseModels
{
    public class CarouselBanner
    {
        [JsonPropertyName("startDate")]
        public DateTime? StartDate { get; set; }

        [JsonPropertyName("endDate")]
        public DateTime? EndDate { get; set; }

        [JsonPropertyName("title")]
        public LocalizedResource Title { get; set; }

        [JsonPropertyName("titleColour")]
        public string? TitleColour { get; set; }

        [JsonPropertyName("logo")]
        public string? Logo { get; set; }
        
        /// <summary>
        /// Computed on every get, so each read decodes the Base64 again and returns a new
        /// ImageSource.
        /// </summary>
        [JsonIgnore]
        public ImageSource? LogoSource
        {
            get
            {
                if (string.IsNullOrEmpty(Logo))
                    return null;

                // Convert.FromBase64String throws on malformed input, and the bare catch turns
                // that into null.
                try 
                {
                    byte[] imageBytes = Convert.FromBase64String(Logo);
                    // The factory opens a fresh MemoryStream over the same decoded array each time
                    // it is invoked.
                    return ImageSource.FromStream(() => new MemoryStream(imageBytes));
                }
                catch 
                {
                    return null;
                }
            }
        }

        [JsonPropertyName("description")]
        public LocalizedResource Description { get; set; }

        [JsonIgnore]
        public string DescriptionTranslated
        {
            get
            {
                // The preference is read on every access rather than cached, so the result follows
                // the current setting.
                string currentLanguage = Preferences.Get("language", "ro"); // Romanian as default
                // Any code other than "ro", "en" or "ru", for example "de", falls back to Ro. A
                // null Description gives null for every language, as does a missing entry for the
                // chosen one.
                return currentLanguage switch
                {
                    "ro" => Description?.Ro,
                    "en" => Description?.En,
                    "ru" => Description?.Ru,
                    _ => Description?.Ro
                };
            }
        }

        [JsonPropertyName("descriptionColour")]
        public string? DescriptionColour { get; set; }

        [JsonPropertyName("link")]
        public string? Link { get; set; }

        [JsonPropertyName("image")]
        public string? Image { get; set; }       // Image may fail to load,because it'sBase64 Image string
        
        [JsonIgnore]
        public ImageSource? ImageSource
        {
            get
            {
                // Same decode path as LogoSource: empty input or a decode failure gives null.
                if (string.IsNullOrEmpty(Image))
                    return null;

                try 
                {
                    byte[] imageBytes = Convert.FromBase64String(Image);
                    return ImageSource.FromStream(() => new MemoryStream(imageBytes));
                }
                catch 
                {
                    return null;
                }
            }
        }

        [JsonPropertyName("colour")]
        public string Colour { get; set; }
        
        /// <summary>
        /// A null or empty Colour gives "#F5F5F5". Any other string is passed through unchecked.
        /// </summary>
        [JsonIgnore]
        public string BackgroundColor
        {
            get
            {
                return string.IsNullOrEmpty(Colour) ? "#F5F5F5" : Colour;
            }
        }
        
       
    }


    /// <summary>
    /// Per-language texts mapped from the "ro", "en" and "ru" JSON keys, and any of them may be
    /// null.
    /// </summary>
    public class LocalizedResource
    {
        [JsonPropertyName("ro")]
        public string? Ro { get; set; }

        [JsonPropertyName("en")]
        public string? En { get; set; }

        [JsonPropertyName("ru")]
        public string? Ru { get; set; }
    }
}
