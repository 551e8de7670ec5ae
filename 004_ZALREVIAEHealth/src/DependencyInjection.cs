/*
 * Adds the EHealth module to a MAUI app builder by registering its dashboard loader, pages and
 * viewmodels, then returns the same builder so further calls can chain.
 */
using ZALREVIA.EHealth.Core;
using ZALREVIA.EHealth.ViewModels;
using ZALREVIA.EHealth.Views;
using ZALREVIA.Shared.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace ZALREVIA.EHealth;

public static class DependencyInjection
{
    /// <summary>
    /// Registers all EHealth module services, viewmodels and pages with the DI container
    /// </summary>
    /// <returns>The MAUI app builder</returns>
    public static MauiAppBuilder AddEHealthModule(this MauiAppBuilder builder)
    {
        builder.Services.AddSingleton<IDashboardItemsLoader, EHealthDashboardItemsLoader>();
        // Transient registration gives each resolution a fresh main page and viewmodel.
        builder.Services.AddTransient<MainEHealthPage>();
        builder.Services.AddTransient<MainEHealthViewModel>();

        // Singleton vaccine pages and viewmodels are resolved once per container, so their state
        // persists across later resolutions.
        builder.Services.AddSingleton<VaccinesViewModel>();

        builder.Services.AddSingleton<VaccinesPage>();
        builder.Services.AddSingleton<VaccineDetailsViewModel>();

        builder.Services.AddSingleton<VaccineDetailsPage>();

        return builder;
    }
}
