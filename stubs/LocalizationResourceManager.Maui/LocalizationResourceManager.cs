// Stand-in for LocalizationResourceManager.Maui: texts of the registered resources in the current culture, and the culture switch.
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace LocalizationResourceManager.Maui;

public interface ILocalizationResourceManager : INotifyPropertyChanged
{
    /// <summary>The text of <paramref name="key"/> in CurrentCulture; the key itself when no resource holds it.</summary>
    string this[string key] { get; }

    /// <summary>Setting it switches the app's culture, so every bound text follows.</summary>
    CultureInfo CurrentCulture { get; set; }
}

public class LocalizationResourceManager : ILocalizationResourceManager
{
    const string LatestCultureKey = "LocalizationResourceManager.LatestCulture";

    readonly List<ResourceManager> resources = new();
    readonly WeakEventManager propertyChanged = new();
    CultureInfo currentCulture = CultureInfo.CurrentUICulture;

    LocalizationResourceManager()
    {
    }

    /// <summary>The one manager: XAML reaches it through x:Static, code through ILocalizationResourceManager.</summary>
    public static LocalizationResourceManager Instance { get; } = new();

    internal bool RestoreLatestCulture { get; set; }

    public event PropertyChangedEventHandler PropertyChanged
    {
        add => propertyChanged.AddEventHandler(value);
        remove => propertyChanged.RemoveEventHandler(value);
    }

    public string this[string key] =>
        resources.Select(resource => resource.GetString(key, currentCulture)).FirstOrDefault(text => text != null) ?? key;

    public CultureInfo CurrentCulture
    {
        get => currentCulture;
        set
        {
            currentCulture = value;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = value;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = value;
            if (RestoreLatestCulture)
                Preferences.Set(LatestCultureKey, value.Name);
            // A null name tells every binding, the indexer's included, to read again.
            propertyChanged.HandleEvent(this, new PropertyChangedEventArgs(null), nameof(PropertyChanged));
        }
    }

    internal void AddResource(ResourceManager resource)
    {
        if (!resources.Contains(resource))
            resources.Add(resource);
    }

    /// <summary>The culture chosen before the last restart, if RestoreLatestCulture keeps one.</summary>
    internal CultureInfo LatestCulture =>
        RestoreLatestCulture && Preferences.ContainsKey(LatestCultureKey) ? new CultureInfo(Preferences.Get(LatestCultureKey, "")) : null;
}
