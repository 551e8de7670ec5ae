// Stand-in for LocalizationResourceManager.Maui's builder call: sets the resources and the starting culture, registers the manager.
using System.Globalization;
using System.Resources;
using Microsoft.Extensions.DependencyInjection;

namespace LocalizationResourceManager.Maui;

public interface ILocalizationSettings
{
    void AddResource(ResourceManager resource);

    void InitialCulture(CultureInfo culture);

    /// <summary>When true, the culture last set is kept across restarts and wins over InitialCulture.</summary>
    void RestoreLatestCulture(bool restore);
}

public static class AppBuilderExtensions
{
    public static MauiAppBuilder UseLocalizationResourceManager(this MauiAppBuilder builder, Action<ILocalizationSettings> configure)
    {
        var settings = new Settings();
        configure(settings);
        var manager = LocalizationResourceManager.Instance;
        manager.RestoreLatestCulture = settings.Restore;
        settings.Resources.ForEach(manager.AddResource);
        var culture = manager.LatestCulture ?? settings.Culture;
        if (culture != null)
            manager.CurrentCulture = culture;
        builder.Services.AddSingleton<ILocalizationResourceManager>(manager);
        return builder;
    }

    sealed class Settings : ILocalizationSettings
    {
        public List<ResourceManager> Resources { get; } = new();

        public CultureInfo Culture { get; private set; }

        public bool Restore { get; private set; }

        public void AddResource(ResourceManager resource) => Resources.Add(resource);

        public void InitialCulture(CultureInfo culture) => Culture = culture;

        public void RestoreLatestCulture(bool restore) => Restore = restore;
    }
}
