/*
 * Registers the compensation module with a MAUI app's dependency container: one shared
 * dashboard-items loader plus six page and view-model pairs. The method returns the same builder
 * so startup code can chain other module registrations.
 */
using ZALREVIA.Compensation.Core;
using ZALREVIA.Compensation.ViewModels;
using ZALREVIA.Compensation.Views;
using ZALREVIA.Shared.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace ZALREVIA.Compensation
{
    public static class DependencyInjection
    {
        public static MauiAppBuilder AddCompensationModule(this MauiAppBuilder builder)
        {
            // One loader instance serves the whole app. If other modules also register
            // IDashboardItemsLoader, a single resolve gets the last registration, while
            // IEnumerable<IDashboardItemsLoader> gets all of them.
            builder.Services.AddSingleton<IDashboardItemsLoader, CompensationDashboardItemsLoader>();

            // Transient pages and view models are created anew on each resolve, so no state
            // carries over between visits.
            builder.Services.AddTransient<CompensationMainPage>();
            builder.Services.AddTransient<CompensationMainViewModel>();

            builder.Services.AddTransient<CompensationCompanyInformationPage>();
            builder.Services.AddTransient<CompensationCompanyInformationViewModel>();

            builder.Services.AddTransient<CompensationBillsPage>();
            builder.Services.AddTransient<CompensationBillsViewModel>();

            builder.Services.AddTransient<CompensationAccountsPage>();
            builder.Services.AddTransient<CompensationAccountsViewModel>();

            builder.Services.AddTransient<CompensationConfirmationPage>();
            builder.Services.AddTransient<CompensationConfirmationViewModel>();

            builder.Services.AddTransient<CompensationDetailsPage>();
            builder.Services.AddTransient<CompensationDetailsViewModel>();

            return builder;
        }
    }
}
