/*
 * Holds a light and a dark color string and converts to and from JSON with Newtonsoft.Json.
 * FromString is an instance method that returns a new object rather than filling this one.
 */
using Newtonsoft.Json;

namespace ZALREVIA.Shared.Models
{
    public class StatusBarColorModel
    {
        public string lightColor { get; set; }
        public string darkColor { get; set; }

        public StatusBarColorModel() { }

        public StatusBarColorModel(string light, string dark)
        {
            lightColor = light;
            darkColor = dark;
        }

        public string ToString() => JsonConvert.SerializeObject(this);

        public StatusBarColorModel FromString(string value) => JsonConvert.DeserializeObject<StatusBarColorModel>(value);
    }
}
