/*
 * Adds the module's services to a MAUI app builder: one shared dashboard items loader, a page and
 * view model pair for each screen, and the QR data handlers. Pages and view models are transient,
 * so each resolve builds a fresh instance and no screen state carries over between visits.
 */
using ZALREVIA.MPower.Core;
using ZALREVIA.MPower.Interfaces.Qr;
using ZALREVIA.MPower.ViewModels;
using ZALREVIA.MPower.Views;
using ZALREVIA.Shared.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace ZALREVIA.MPower;

public static class DependencyInjection
{
    public static MauiAppBuilder AddMPowerModule(this MauiAppBuilder builder)
    {
        builder.Services.AddSingleton<IDashboardItemsLoader, MPowerDashboardItemsLoader>();

        // Each page is registered next to its view model, so a page that takes its view model in
        // its constructor can get it from the container.
        builder.Services.AddTransient<EPowerMainPage>();
        builder.Services.AddTransient<EPowerMainViewModel>();

        builder.Services.AddTransient<EPowerDetailsPage>();
        builder.Services.AddTransient<EPowerDetailsViewModel>();

        builder.Services.AddTransient<OnHoldEmpowermentPage>();
        builder.Services.AddTransient<OnHoldEmpowermentsViewModel>();

        builder.Services.AddTransient<TypesOfPowersPage>();
        builder.Services.AddTransient<TypesOfPowersViewModel>();

        builder.Services.AddTransient<VerifyResultPage>();
        builder.Services.AddTransient<VerifyResultViewModel>();

        builder.Services.AddTransient<NewPowerPage>();
        builder.Services.AddTransient<NewPowerViewModel>();

        builder.Services.AddTransient<NewPowerStep2Page>();
        builder.Services.AddTransient<NewPowerStep2ViewModel>();

        builder.Services.AddTransient<NewPowerStep3Page>();
        builder.Services.AddTransient<NewPowerStep3ViewModel>();

        builder.Services.AddTransient<PowerDraftPage>();
        builder.Services.AddTransient<PowerDraftViewModel>();

        builder.Services.AddTransient<SignedPowerPage>();
        builder.Services.AddTransient<SignedPowerViewModel>();

        //QR DATA HANDLERS
        builder.Services.AddSingleton<IPowerQrDataHandlerFactory, PowerQrDataHandlerFactory>();
        // This handler is registered by its concrete type rather than an interface, so it is
        // resolved only where that class itself is requested.
        builder.Services.AddSingleton<PresentationPowerQrDataHandler>();

        builder.Services.AddTransient<EditDraftPage>();
        builder.Services.AddTransient<EditDraftViewModel>();

        builder.Services.AddTransient<SignActionPage>();
        builder.Services.AddTransient<SignActionViewModel>();

        // As a singleton, one PowerQrDataHandler instance is shared by every consumer that
        // receives it from this container.
        builder.Services.AddSingleton<IQrDataHandler, PowerQrDataHandler>();

        // Returning the builder lets module registrations be chained.
        return builder;
    }
}
