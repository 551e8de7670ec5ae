/*
 * Registers the shared module's services, pages and view models on the MAUI builder's service
 * collection, after applying two global UI handler changes. Every service here is a singleton, so
 * all consumers share one instance for the app's lifetime. Most pages and their view models are
 * transient and get a fresh instance on each resolve, while the biometrics activation pair is
 * singleton. The collection is returned so callers can chain further registrations.
 */
using ZALREVIA.Shared.Handlers;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Interfaces.Services;
using ZALREVIA.Shared.Pages;
using ZALREVIA.Shared.Persistance;
using ZALREVIA.Shared.Services;
using ZALREVIA.Shared.Utility.HttpHandlers;
using ZALREVIA.Shared.ViewModels;
using System.Net;

namespace ZALREVIA.Shared
{
    public static class DependencyInjection
    {
        public static IServiceCollection AddSharedModule(this MauiAppBuilder builder)
        {
            // These run before any registration, and run again each time this method is called.
            UiHandler.RemoveBorders();
            UiHandler.ChangeStyleDatePicker();
            var services = builder.Services;
            var config = builder.Configuration;

            services.AddSingleton<INavigationService, NavigationService>();
            services.AddSingleton<IPinService, PinService>();
            services.AddSingleton<IRepository, Repository>();
            services.AddSingleton<IScannerEvents, ScannerEvents>();
            services.AddSingleton<IPreferencesService, PreferencesService>();
            services.AddSingleton<ISecureStorage, SecureStorageService>();
            services.AddSingleton<IDashboardItemsContainer, DashboardItemsContainer>();
            services.AddSingleton<IConnectivityService, ConnectivityService>();
            services.AddSingleton<IAuthenticationService, AuthenticationService>();
            services.AddSingleton<IFirebaseAnalyticsService, FirebaseAnalyticsService>();
            services.AddSingleton<ILoaderService, LoaderService>();

            // Transient, so a new manager is built each time it is resolved.
            services.AddTransient<AuthenticationManager>();

            services.AddTransient<DashboardPage>();
            services.AddTransient<DashboardViewModel>();

            services.AddTransient<DashboardServiceDetailsPage>();
            services.AddTransient<DashboardServiceDetailsViewModel>();

            services.AddTransient<PinPage>();
            services.AddTransient<PinViewModel>();

            services.AddTransient<RegisterPinPage>();
            services.AddTransient<RegisterPinViewModel>();

            services.AddTransient<UpdatePinPage>();
            services.AddTransient<UpdatePinViewModel>();

            // Singleton, so navigating here repeatedly reuses the same page and view model.
            services.AddSingleton<ActivateBiometricsPage>();
            services.AddSingleton<ActivateBiometricsViewModel>();

            // Scoped, so there is one handler per DI scope.
            services.AddScoped<AuthorizationMessageHandler>();

            return services;
        }
    }
}
