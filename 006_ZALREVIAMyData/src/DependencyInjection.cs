/*
 * Wires a feature module into a .NET MAUI app. AddMyDataModule registers the module's dashboard
 * item loader and every page and view model with the app builder's service container.
 * RegisterRoutes maps string route names to those same page types for Shell navigation. The two
 * are separate calls, so the host must run both: the extension method while the app is being
 * built, and the route registration before any navigation uses these names. Each competence area
 * has a list page with its view model, and most also have a details page with its own view model.
 */
namespace ZALREVIA.MyData;

using Microsoft.Extensions.DependencyInjection;
using Src.Core;

using Src.Views.Main;
using Src.ViewModels.Main;
using Src.ViewModels.Vehicles;
using Src.Views.SocialSecurity;
using Src.Views.FiscalSituation;
using Src.Views.PensionCalculator;
using Src.Views.ImmovableProperty;
using Src.Views.ImmovableProperty.Details;
using Src.Views.Vehicles;
using Views.Vehicles.Details;
using Src.Views.BorderCross;
using Src.Views.BorderCross.Details;
using Src.Views.Pledges;
using Src.Views.Pledges.Details;
using Src.Views.Permits;
using Src.Views.Permits.Details;
using Src.Views.Dossiers;
using Src.Views.Dossiers.Details;
using Src.Views.Bussinesses;
using Src.Views.Bussinesses.Details;
using Src.Views.Childrens;
using Src.Views.Childrens.Details;
using Src.Views.Contraventions;
using Src.Views.Contraventions.Details;
using Src.Views.Controls;
using Views.Controls.Details;

/// <summary>
/// Holds only the extension method the host calls on its MauiAppBuilder and keeps no state of its
/// own.
/// </summary>
public static class DependencyInjection
{
    /// <summary>
    /// Runs FormHandler.RemoveBorders first, then adds the registrations and hands back the same
    /// builder. Calling it twice adds every registration twice, and a single-instance resolve then
    /// returns the last one added.
    /// </summary>
    public static MauiAppBuilder AddMyDataModule(this MauiAppBuilder builder)
    {
        // A static call made while the module is being added, ahead of any service registration,
        // and outside the container itself.
        FormHandler.RemoveBorders();

        // Singleton, so one loader instance is shared for the container's lifetime. It is
        // registered against the shared interface, so other modules can add loaders of their own.
        // Consumers asking for an IEnumerable of the interface get all of them, while a
        // single-instance request gets the last one registered.
        builder.Services.AddSingleton<ZALREVIA.Shared.Interfaces.IDashboardItemsLoader, MyDataDashboardItemsLoader>();



        // Pages and view models are transient, so each resolve builds a fresh instance. State on a
        // page or view model therefore does not carry over from one resolve to the next unless it
        // is kept somewhere else.
        builder.Services.AddTransient<MyDataMainPage>();
        builder.Services.AddTransient<MyDataMainViewModel>();

        // Social Security
        builder.Services.AddTransient<SocialSecurityMainPage>();
        // Each view model is registered beside its page, so the container can build it for any
        // page or class that asks for it.
        builder.Services.AddTransient<SocialSecurityMainViewModel>();
        builder.Services.AddTransient<SocialSecurityDetailsPage>();
        builder.Services.AddTransient<SocialSecurityDetailsViewModel>();

        // Fiscal Situation
        builder.Services.AddTransient<FiscalSituationPage>();
        // Fiscal Situation and Pension Calculator register a single page and view model with no
        // details pair, unlike most other areas.
        builder.Services.AddTransient<FiscalSituationViewModel>();

        // Pension Calculator
        builder.Services.AddTransient<PensionCalculatorPage>();
        builder.Services.AddTransient<PensionCalculatorViewModel>();

        // Competence Section - Imoveis
        builder.Services.AddTransient<ImmovablePropertyPage>();
        builder.Services.AddTransient<ImmovablePropertyViewModel>();
        builder.Services.AddTransient<ImmovableDetailsPage>();
        builder.Services.AddTransient<ImmovableDetailsViewModel>();

        // Competence Section - Veículos
        builder.Services.AddTransient<VehiclesPage>();
        builder.Services.AddTransient<VehiclesViewModel>();
        builder.Services.AddTransient<VehicleDetailsPage>();
        builder.Services.AddTransient<VehicleDetailsViewMoel>();

        // Competence Section - Passagens Fronteiriças
        builder.Services.AddTransient<BorderCrossPage>();
        builder.Services.AddTransient<BorderCrossViewModel>();
        builder.Services.AddTransient<BorderCrossDetailsPage>();
        builder.Services.AddTransient<BorderCrossDetailsViewModel>();

        // Competence Section - Penhoras/Embargos
        builder.Services.AddTransient<PledgesPage>();
        builder.Services.AddTransient<PledgesViewModel>();
        builder.Services.AddTransient<PledgeDetailsPage>();
        builder.Services.AddTransient<PledgeDetailsViewModel>();

        // Competence Section - Autorizações de Residencia e Trabalho
        builder.Services.AddTransient<PermitsPage>();
        builder.Services.AddTransient<PermitsViewModel>();
        builder.Services.AddTransient<PermitsDetailsPage>();
        builder.Services.AddTransient<PermitsDetailsViewModel>();

        // Competence Section - Procedimentos Criminais
        builder.Services.AddTransient<DossiersPage>();
        builder.Services.AddTransient<DossiersViewModel>();
        builder.Services.AddTransient<DossiersDetailsPage>();
        builder.Services.AddTransient<DossiersDetailsViewModel>();

        // Competence Section - Empresas e Contas
        builder.Services.AddTransient<BussinessPage>();
        builder.Services.AddTransient<BussinessViewModel>();
        builder.Services.AddTransient<BussinessDetailsPage>();
        builder.Services.AddTransient<BussinessDetailsViewModel>();

        // Competence Section - Menores
        builder.Services.AddTransient<ChildrensPage>();
        builder.Services.AddTransient<ChildrensViewModel>();
        builder.Services.AddTransient<ChildrensDetailsPage>();
        builder.Services.AddTransient<ChildrensDetailsViewModel>();

        // Competence Section - Contraordenações
        builder.Services.AddTransient<ContraventionsPage>();
        builder.Services.AddTransient<ContraventionsViewModel>();
        builder.Services.AddTransient<ContraventionDetailsPage>();
        builder.Services.AddTransient<ContraventionDetailsViewModel>();

        // Competence Section - Fiscalização
        builder.Services.AddTransient<ControlsPage>();
        builder.Services.AddTransient<ControlsViewModel>();
        builder.Services.AddTransient<ControlDetailsPage>();
        builder.Services.AddTransient<ControlDetailsViewModel>();

        // Returning the builder lets the host chain further module calls before Build.
        return builder;
    }
}

/// <summary>
/// Holds only the static route table for this module, so it is never instantiated by the code
/// shown.
/// </summary>
public class MyDataShellRoutes
{
    /// <summary>
    /// Each name passed to Routing.RegisterRoute is the page's class name, so a navigation string
    /// such as "VehicleDetailsPage" resolves to the VehicleDetailsPage type. This must run before
    /// any Shell navigation uses these names. Every page type registered in AddMyDataModule has a
    /// route here, so a new page needs an entry in both places.
    /// </summary>
    public static void RegisterRoutes()
    {
        // System Pages
        Routing.RegisterRoute("MyDataMainPage", typeof(MyDataMainPage));

        // Competence Section - Social Security
        Routing.RegisterRoute("SocialSecurityMainPage", typeof(SocialSecurityMainPage));
        // Details pages get their own global routes, so they are reached by name rather than as
        // items in the Shell hierarchy.
        Routing.RegisterRoute("SocialSecurityDetailsPage", typeof(SocialSecurityDetailsPage));

        // Competence Section - Pension Calculator
        Routing.RegisterRoute("PensionCalculatorPage", typeof(PensionCalculatorPage));

        // Competence Section - Fiscal Situation
        Routing.RegisterRoute("FiscalSituationPage", typeof(FiscalSituationPage));

        // Competence Section - Imoveis
        Routing.RegisterRoute("ImmovablePropertyPage", typeof(ImmovablePropertyPage));
        Routing.RegisterRoute("ImmovableDetailsPage", typeof(ImmovableDetailsPage));

        // Competence Section - Veículos
        Routing.RegisterRoute("VehiclesPage", typeof(VehiclesPage));
        Routing.RegisterRoute("VehicleDetailsPage", typeof(VehicleDetailsPage));

        // Competence Section - Passagens Fronteiriças
        Routing.RegisterRoute("BorderCrossPage", typeof(BorderCrossPage));
        Routing.RegisterRoute("BorderCrossDetailsPage", typeof(BorderCrossDetailsPage));

        // Competence Section - Penoras/Embargos
        Routing.RegisterRoute("PledgesPage", typeof(PledgesPage));
        Routing.RegisterRoute("PledgeDetailsPage", typeof(PledgeDetailsPage));

        // Competence Section - Autorizações de Residencia e Trabalho
        Routing.RegisterRoute("PermitsPage", typeof(PermitsPage));
        Routing.RegisterRoute("PermitsDetailsPage", typeof(PermitsDetailsPage));

        // Competence Section - Procedimentos Criminais
        Routing.RegisterRoute("DossiersPage", typeof(DossiersPage));
        Routing.RegisterRoute("DossiersDetailsPage", typeof(DossiersDetailsPage));

        // Competence Section - Empresas e Contas
        Routing.RegisterRoute("BussinessPage", typeof(BussinessPage));
        Routing.RegisterRoute("BussinessDetailsPage", typeof(BussinessDetailsPage));

        // Competence Section - Menores
        Routing.RegisterRoute("ChildrensPage", typeof(ChildrensPage));
        Routing.RegisterRoute("ChildrensDetailsPage", typeof(ChildrensDetailsPage));

        // Competence Section - Contraordenações
        Routing.RegisterRoute("ContraventionsPage", typeof(ContraventionsPage));
        Routing.RegisterRoute("ContraventionDetailsPage", typeof(ContraventionDetailsPage));

        // Competence Section - Fiscalização
        Routing.RegisterRoute("ControlsPage", typeof(ControlsPage));
        // Callers must pass the exact string. Here the details route is ControlDetailsPage,
        // singular, while the list route is ControlsPage.
        Routing.RegisterRoute("ControlDetailsPage", typeof(ControlDetailsPage));
    }
}
