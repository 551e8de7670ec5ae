/*
 * Registers Shell navigation routes for the payments screens, mapping each route name to the page
 * type Shell should create when that route is navigated to. Every route string comes from nameof,
 * so it equals the page's class name exactly. The registrations are global and static, so they
 * take effect for the whole app once the method has run.
 */
using ZALREVIA.Payments.Views;
using ZALREVIA.Payments.Views.BankAccounts;
using ZALREVIA.Payments.Views.Forms;
using ZALREVIA.Payments.Views.Invoice;
using ZALREVIA.Payments.Views.PaymentProcess;
using ZALREVIA.Payments.Views.PaymentsHistory;
using ZALREVIA.Payments.Views.Templates;

namespace ZALREVIA.Payments
{
    /// <summary>
    /// Holds no state and its only member is static, so the class needs no instance to be used.
    /// </summary>
    public class PaymentsShellRoutes
    {
        /// <summary>
        /// Must run before any navigation to these names, since a route that has not yet been
        /// registered cannot be resolved to a page. Routes registered this way are relative, so
        /// navigating to one pushes the page onto the current navigation stack rather than
        /// replacing the Shell's root content.
        /// </summary>
        public static void RegisterRoutes()
        {
            // Because the route is the class name via nameof, renaming a page class changes its
            // route; any caller that navigates with a hand-written string instead of nameof would
            // then no longer match.
            Routing.RegisterRoute(nameof(SearchServicePage), typeof(SearchServicePage));
            Routing.RegisterRoute(nameof(PaymentsHistoryMainPage), typeof(PaymentsHistoryMainPage));
            Routing.RegisterRoute(nameof(BankAccountsPage), typeof(BankAccountsPage));
            Routing.RegisterRoute(nameof(BankAccountsDetailsPage), typeof(BankAccountsDetailsPage));
            Routing.RegisterRoute(nameof(RemoveBankAccountModal), typeof(RemoveBankAccountModal));

            Routing.RegisterRoute(nameof(BankAccountEditOrAddPage), typeof(BankAccountEditOrAddPage));

            Routing.RegisterRoute(nameof(FormInitialPage), typeof(FormInitialPage));
            Routing.RegisterRoute(nameof(FormStepPage), typeof(FormStepPage));

            Routing.RegisterRoute(nameof(TemplatesMainPage), typeof(TemplatesMainPage));
            Routing.RegisterRoute(nameof(TemplatesDetailsPage), typeof(TemplatesDetailsPage));
            Routing.RegisterRoute(nameof(TemplatesEditPage), typeof(TemplatesEditPage));

            Routing.RegisterRoute(nameof(InvoiceDetailsPage), typeof(InvoiceDetailsPage));

            Routing.RegisterRoute(nameof(FormInvoicePage), typeof(FormInvoicePage));

            Routing.RegisterRoute(nameof(VoucherCulturalPage), typeof(VoucherCulturalPage));

            Routing.RegisterRoute(nameof(WebViewPage), typeof(WebViewPage));

            Routing.RegisterRoute(nameof(FormInvoicePage), typeof(FormInvoicePage));

            Routing.RegisterRoute(nameof(ServiceAmountInput), typeof(ServiceAmountInput));
            Routing.RegisterRoute(nameof(VerifyInvoiceNumberPage), typeof(VerifyInvoiceNumberPage));
            Routing.RegisterRoute(nameof(InvoiceDetailsPage), typeof(InvoiceDetailsPage));

            Routing.RegisterRoute(nameof(HistoryTimePickerDialog), typeof(HistoryTimePickerDialog));

            Routing.RegisterRoute(nameof(BanksPage), typeof(BanksPage));
            Routing.RegisterRoute(nameof(PayinsPage), typeof(PayinsPage));
            Routing.RegisterRoute(nameof(PayinInvoiceDetailsPage), typeof(PayinInvoiceDetailsPage));

            Routing.RegisterRoute(nameof(PaymentProcessMainPage), typeof(PaymentProcessMainPage));
            Routing.RegisterRoute(nameof(PaymentProcessCardPage), typeof(PaymentProcessCardPage));
            Routing.RegisterRoute(nameof(SendByEmailBottomSheet), typeof(SendByEmailBottomSheet));

            Routing.RegisterRoute(nameof(BeneficiariesListPage), typeof(BeneficiariesListPage));
            Routing.RegisterRoute(nameof(FormStepMoreBenefeciaresPage), typeof(FormStepMoreBenefeciaresPage));

            Routing.RegisterRoute(nameof(RegionListPage), typeof(RegionListPage));
            Routing.RegisterRoute(nameof(LocalityListPage), typeof(LocalityListPage));

            Routing.RegisterRoute(nameof(SearchBankAccountsPage), typeof(SearchBankAccountsPage));
            Routing.RegisterRoute(nameof(SalaryProvidersPage), typeof(SalaryProvidersPage));
            Routing.RegisterRoute(nameof(PaymentsMainPage), typeof(PaymentsMainPage));
            Routing.RegisterRoute(nameof(SelectorDataPage), typeof(SelectorDataPage));
        }
    }
}
