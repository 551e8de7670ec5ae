/*
 * Registers the profile module's pages and view models, including the secure-settings screens, as
 * transient services in the MAUI dependency container. Each navigation then builds a fresh page
 * and view model with their constructor dependencies injected. ProfileShellRoutes maps route names
 * to these same page types.
 */
using ZALREVIA.Profile.ViewModels;
using ZALREVIA.Profile.ViewModels.SecureSettings;
using ZALREVIA.Profile.Views;
using ZALREVIA.Profile.Views.SecureSettings;
using Microsoft.Extensions.DependencyInjection;

namespace ZALREVIA.Profile
{
    public static class DependencyInjection
    {
        /// <summary>
        /// Extension method on the app builder. It returns the same builder so startup code can
        /// chain further module registrations, and it must run before the builder is built.
        /// </summary>
        public static MauiAppBuilder AddProfileModule(this MauiAppBuilder builder)
        {
            // Registros de tus páginas y viewmodels
            builder.Services.AddTransient<MainProfilePage>();
            // Transient lifetime means every resolution creates a new instance, so view-model
            // state does not carry over from one visit of a page to the next.
            builder.Services.AddTransient<ProfileViewModel>();

            builder.Services.AddTransient<NotificationsPage>();
            builder.Services.AddTransient<NotificationsViewModel>();

            builder.Services.AddTransient<MyContactsPage>();
            builder.Services.AddTransient<MyContactsViewModel>();

            builder.Services.AddTransient<AppSettingsPage>();
            builder.Services.AddTransient<AppSettingsViewModel>();

            builder.Services.AddTransient<NotificationDetailsPage>();
            builder.Services.AddTransient<NotificationDetailsViewModel>();

            builder.Services.AddTransient<MyCardsPage>();
            builder.Services.AddTransient<MyCardsViewModel>();

            builder.Services.AddTransient<SecureSettingsPage>();
            builder.Services.AddTransient<SecureSettingsViewModel>();

            builder.Services.AddTransient<ReportProblemPage>();
            builder.Services.AddTransient<ReportProblemViewModel>();

            builder.Services.AddTransient<FaqsPage>();
            builder.Services.AddTransient<FaqsViewModel>();

            //SecureSettings
            builder.Services.AddTransient<HistoryAccessDataPage>();
            // The secure-settings screens come from their own namespaces but are registered the
            // same way.
            builder.Services.AddTransient<HistoryAccessDataViewModel>();

            builder.Services.AddTransient<HistoryAccesDetailsPage>();
            builder.Services.AddTransient<HistoryAccessDetailsViewModel>();

            builder.Services.AddTransient<ElectronicSignaturePage>();
            builder.Services.AddTransient<ElectronicSignatureViewModel>();

            builder.Services.AddTransient<ElectronicSignatureDetailsPage>();
            builder.Services.AddTransient<ElectronicSignatureDetailsViewModel>();

            builder.Services.AddTransient<ElectronicSignatureDetailsPage>();
            builder.Services.AddTransient<ElectronicSignatureDetailsViewModel>();

            builder.Services.AddTransient<TermsAndConditionsViewModel>();
            builder.Services.AddTransient<TermsAndConditionsPage>();

            return builder;
        }
    }
}
