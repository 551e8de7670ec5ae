/*
 * Wires the payments module into the app's dependency container by extending MauiAppBuilder. Each
 * page and its view model are registered as transient, so every resolve builds a new instance and
 * no screen state survives between resolves through the container. A handful of app-wide services
 * for QR data, app links, dashboard items and lifecycle are registered as singletons instead. The
 * method returns the same builder so startup code can chain it with other module registrations.
 */
using CommunityToolkit.Maui;
using ZALREVIA.Payments.Common.Services;
using ZALREVIA.Payments.Handlers;
using ZALREVIA.Payments.ViewModels;
using ZALREVIA.Payments.ViewModels.BankAccounts;
using ZALREVIA.Payments.ViewModels.Forms;
using ZALREVIA.Payments.ViewModels.Invoice;
using ZALREVIA.Payments.ViewModels.PaymentProcess;
using ZALREVIA.Payments.ViewModels.PaymentsHistory;
using ZALREVIA.Payments.ViewModels.Templates;
using ZALREVIA.Payments.Views;
using ZALREVIA.Payments.Views.BankAccounts;
using ZALREVIA.Payments.Views.Forms;
using ZALREVIA.Payments.Views.Invoice;
using ZALREVIA.Payments.Views.PaymentProcess;
using ZALREVIA.Payments.Views.PaymentsHistory;
using ZALREVIA.Payments.Views.Templates;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.Payments
{
    /// <summary>
    /// Static so that AddPaymentsModule can be declared as an extension method on MauiAppBuilder.
    /// </summary>
    public static class DependencyInjection
    {
        /// <summary>
        /// Must be called on the builder before Build, because services added to the collection
        /// afterwards are not seen by the built container.
        /// </summary>
        public static MauiAppBuilder AddPaymentsModule(this MauiAppBuilder builder)
        {
            // Runs before any service is registered and again on every call, so calling
            // AddPaymentsModule twice repeats it.
            FormHandler.RemoveBorders();

            // Pages and view models are registered in pairs with no explicit factory, so the
            // container builds them through their constructors and supplies whatever those
            // constructors ask for from the same collection.
            builder.Services.AddTransient<PaymentsMainPage>();
            builder.Services.AddTransient<PaymentsMainViewModel>();

            builder.Services.AddTransient<SearchServicePage>();
            builder.Services.AddTransient<SearchServiceViewModel>();

            builder.Services.AddTransient<PaymentsHistoryMainPage>();
            builder.Services.AddTransient<PaymentsHistoryMainViewModel>();

            builder.Services.AddTransient<BankAccountsPage>();
            builder.Services.AddTransient<BankAccountsViewModel>();

            builder.Services.AddTransient<BankAccountsDetailsPage>();
            builder.Services.AddTransient<BankAccountsDetailsViewModel>();

            builder.Services.AddTransient<RemoveBankAccountModal>();
            builder.Services.AddTransient<RemoveBankAccountViewModel>();

            builder.Services.AddTransient<BankAccountEditOrAddPage>();
            builder.Services.AddTransient<BankAccountEditOrAddViewModel>();

            builder.Services.AddTransient<TemplatesMainPage>();
            builder.Services.AddTransient<TemplatesMainViewModel>();

            builder.Services.AddTransient<TemplatesDetailsPage>();
            builder.Services.AddTransient<TemplatesDetailsViewModel>();

            builder.Services.AddTransient<TemplatesEditPage>();
            builder.Services.AddTransient<TemplatesEditViewModel>();

            builder.Services.AddTransient<InvoiceDetailsPage>();

            builder.Services.AddTransient<FormInitialPage>();
            builder.Services.AddTransient<FormsInitialViewModel>();

            builder.Services.AddTransient<FormStepPage>();
            builder.Services.AddTransient<FormStepViewModel>();

            builder.Services.AddTransient<VoucherCulturalPage>();
            builder.Services.AddTransient<VoucherCulturalViewModel>();

            builder.Services.AddTransient<WebViewPage>();
            builder.Services.AddTransient<WebViewViewModel>();

            builder.Services.AddTransient<FormInvoicePage>();
            builder.Services.AddTransient<FormInvoiceViewModel>();

            builder.Services.AddTransient<ServiceAmountInput>();
            builder.Services.AddTransient<ServiceAmountInputViewModel>();

            builder.Services.AddTransient<VerifyInvoiceNumberPage>();
            builder.Services.AddTransient<VerifyInvoiceViewModel>();

            builder.Services.AddTransient<InvoiceDetailsPage>();
            builder.Services.AddTransient<InvoiceDetailsViewModel>();

            builder.Services.AddTransient<HistoryTimePickerDialog>();
            builder.Services.AddTransient<HistoryTimePickerViewModel>();

            builder.Services.AddTransient<BanksPage>();
            builder.Services.AddTransient<BanksPageViewModel>();

            builder.Services.AddTransient<PayinsPage>();
            builder.Services.AddTransient<PayinViewModel>();

            builder.Services.AddTransient<PayinInvoiceDetailsPage>();
            builder.Services.AddTransient<PayInInvoiceDetailsViewModel>();

            builder.Services.AddTransient<PaymentProcessMainPage>();
            builder.Services.AddTransient<PaymentProcessMainViewModel>();

            builder.Services.AddTransient<PaymentProcessCardPage>();
            builder.Services.AddTransient<PaymentProcessCardViewModel>();

            builder.Services.AddTransient<SendByEmailBottomSheet>();
            builder.Services.AddTransient<SendByEmailViewModel>();

            builder.Services.AddTransient<BeneficiariesListPage>();
            builder.Services.AddTransient<BeneficiariesViewModel>();

            builder.Services.AddTransient<FormStepMoreBenefeciaresPage>();
            builder.Services.AddTransient<FormStepMoreBenefeciaresViewModel>();

            // These two handlers are singletons: one instance is created on first resolve and
            // shared for the app's lifetime, so any state they keep is seen by every consumer.
            builder.Services.AddSingleton<IQrDataHandler, PaymentsQrDataHandler>();
            builder.Services.AddSingleton<IAppLinkHandler, PaymentsLinkHandler>();

            builder.Services.AddTransient<RegionListPage>();
            builder.Services.AddTransient<RegionsListViewModel>();

            builder.Services.AddTransient<LocalityListPage>();
            builder.Services.AddTransient<LocalitiesListViewModel>();

            builder.Services.AddTransient<SelectorDataPage>();
            builder.Services.AddTransient<SelectorDataViewModel>();

            builder.Services.AddTransient<SearchBankAccountsPage>();
            builder.Services.AddTransient<SearchBankAccountsViewModel>();

            builder.Services.AddTransient<SalaryProvidersViewModel>();
            builder.Services.AddTransient<SalaryProvidersPage>();

            // Also one shared instance, handed to whatever code asks for IDashboardItemsLoader.
            builder.Services.AddSingleton<IDashboardItemsLoader, PaymentsDashboardItemsLoader>();

            // WebViewPage is registered with two lifetimes: resolving ILifecycleService returns
            // the one shared instance, while resolving WebViewPage by its own type builds a fresh
            // page each time, so the two are never the same object.
            builder.Services.AddSingleton<ILifecycleService, WebViewPage>();

            return builder;
        }
    }
}
