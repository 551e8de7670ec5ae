/*
 * Describes one top-level service category, as returned by the categories-by-beneficiary calls in
 * PublicMainServicesAPI, and picks its display name from the language saved in MAUI Preferences
 * under the "language" key.
 */
using Microsoft.Maui.Storage;

namespace ZALREVIA.PublicServices.ServicesAPI.Models;

public class MainServiceModel
{
    public string Id { get; set; }
    public int Order { get; set; }
    public Name Name { get; set; }
    public string DisplayName
    {
        get
        {
            // The preference is read on every get, so a language change shows up the next time a
            // binding re-reads the property; an unset preference counts as "ro".
            string lang = Preferences.Get("language", "ro");
            // Romanian is the base text: "ru" or "en" fall back to Name.Ro when their own string
            // is null or empty, and any other code, such as "de", also returns Name.Ro.
            if (lang == "ro")
            {
                return Name.Ro;   
            }
            else if (lang == "ru")
            {
                if (!string.IsNullOrEmpty(Name.Ru))
                {
                    return Name.Ru;
                }
                else
                {
                    return Name.Ro;
                }
            }
            else if (lang =="en")
            {
                if (!string.IsNullOrEmpty(Name.En))
                {
                    return Name.En;
                }
                else
                {
                    return Name.Ro;
                }
            }
            else
            {
                return Name.Ro;
            }
        }
        
    }
    public Description Description { get; set; }
    public object ParentId { get; set; }
    public string IconClass { get; set; }
    public string Image { get; set; }
}

public class Name
{
    public string Ro { get; set; }
    public string Ru { get; set; }
    public string En { get; set; }
}

public class Description
{
    public string Ro { get; set; }
    public string Ru { get; set; }
    public string En { get; set; }
}
