using ZALREVIA.Core.ViewModels;
using ZALREVIA.Core.Views;

namespace ZALREVIA.Core.Extensions
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the application pages and view models with the service collection.
        /// </summary>
        /// <param name="services">
        /// The service collection to which the pages and view models will be registered.
        /// </param>
        /// <returns>
        /// The updated service collection with the registered pages and view models.
        /// </returns>
        public static IServiceCollection AddPages(this IServiceCollection services)
        {
            services.AddTransient<TermsAndConditionsContentPage>();
            services.AddTransient<TermsAndConditionsContentViewModel>();

            services.AddSingleton<MobiSignAuthenticationPage>();
            services.AddSingleton<MobiSignAuthenticationViewModel>();

            services.AddSingleton<OnboardingPage>();
            services.AddSingleton<OnboardingViewModel>();
            // LoadingPage has no view model registered here.
            services.AddSingleton<LoadingPage>();

            // QrScannerPage is transient so each scan gets a fresh page and camera view.
            services.AddTransient<QrScannerPage>();

            services.AddSingleton<QrHandlerPage>();

            return services;
        }
    }
}
