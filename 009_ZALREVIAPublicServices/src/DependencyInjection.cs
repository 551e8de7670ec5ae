/*
 * Registers the public services module with the MAUI app's dependency container: one dashboard
 * items loader as a singleton and each page with its view model as transient services. It returns
 * the same builder so the call can be chained with other registrations at startup.
 */
using ZALREVIA.PublicServices.Core;
using ZALREVIA.PublicServices.Views;
using ZALREVIA.PublicServices.ViewModels;
using ZALREVIA.Shared.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace ZALREVIA.PublicServices;

public static class DependencyInjection
{
    public static MauiAppBuilder AddPublicServicesModule(this MauiAppBuilder builder)
    {
        // As a singleton, every consumer resolving IDashboardItemsLoader shares one instance for
        // the app's lifetime.
        builder.Services.AddSingleton<IDashboardItemsLoader, PublicServicesDashboardItemsLoader>();

        // Pages & ViewModels
        builder.Services.AddTransient<PublicServicesMainPage>();
        builder.Services.AddTransient<PublicServicesMainViewModel>();

        // Transient registration creates a fresh page or view model on every resolution, so state
        // does not carry over between visits.
        builder.Services.AddTransient<MyRequestsPage>();
        builder.Services.AddTransient<MyRequestViewModel>();
        builder.Services.AddTransient<MyRequestDetailPage>();
        builder.Services.AddTransient<MyRequestDetailViewModel>();

        builder.Services.AddTransient<ServiceListPage>();
        builder.Services.AddTransient<ServiceListViewModel>();

        builder.Services.AddTransient<ServiceDetailsPage>();
        builder.Services.AddTransient<ServiceDetailsViewModel>();

        builder.Services.AddTransient<SearchPublicServicePage>();
        builder.Services.AddTransient<SearchPublicServiceViewModel>();
     
        return builder;
    }
}
