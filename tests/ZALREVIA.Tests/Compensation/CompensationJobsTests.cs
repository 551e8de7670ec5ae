/*
 * Drives the Compensation claim flow end to end against the backend fixture. SignedIn builds the
 * app with the module, maps each page route to a bare ContentPage bound to a view model from the
 * phone's services, and signs in. OpenMain, Claim and Submit are chained, and each step reads the
 * view model of whatever page is now on top, so every call relies on the previous command having
 * navigated. The helpers are internal static so the rules tests reuse the same path.
 */
using System.Globalization;
using Microsoft.Maui.Storage;
using ZALREVIA.Compensation;
using ZALREVIA.Compensation.ViewModels;
using ZALREVIA.Phone;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Tests.Infrastructure;
using ZALREVIA.Tests.Shared;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.Compensation;

/// <summary>
/// One test a job of the Compensation part, through its view models as AddCompensationModule
/// registers them, each page's route pointing at a page bound to the view model the app gives it.
/// </summary>
[Collection(BackendCollection.Name)]
public class CompensationJobsTests(BackendFixture backend)
{
    internal static async Task<SharedApp> SignedIn(BackendFixture backend)
    {
        var app = new SharedApp(backend, builder => builder.AddCompensationModule());
        // Each factory builds a plain ContentPage whose BindingContext is resolved from the
        // phone's service provider when the factory runs, so the tests work on the view models the
        // module's registrations hand out; the routes exist before any GoToAsync below.
        foreach (var (route, vm) in new (string, Type)[] { ("CompensationMainPage", typeof(CompensationMainViewModel)), ("CompensationDetailsPage", typeof(CompensationDetailsViewModel)),
            ("CompensationCompanyInformationPage", typeof(CompensationCompanyInformationViewModel)), ("CompensationBillsPage", typeof(CompensationBillsViewModel)),
            ("CompensationAccountsPage", typeof(CompensationAccountsViewModel)), ("CompensationConfirmationPage", typeof(CompensationConfirmationViewModel)) })
            Route(route, () => new ContentPage { BindingContext = app.Phone.Services.GetService(vm) });
        // Sign-in happens once, before any page is opened; Item1 of the result is the success
        // flag, and the test stops here if it is false.
        Assert.True((await app.Get<IAuthenticationService>().Authenticate()).Item1);
        return app;
    }

    /// <summary>
    /// A different view model type on top makes this cast throw, which is how a step that failed to
    /// navigate shows up in the helpers.
    /// </summary>
    internal static T Top<T>(SharedApp app) => (T)app.Shell.CurrentPage.BindingContext;

    internal static async Task<CompensationMainViewModel> OpenMain(SharedApp app)
    {
        await app.Shell.GoToAsync("//DashboardPage/CompensationMainPage");
        var main = Top<CompensationMainViewModel>(app);
        // The data is loaded explicitly so Applications is already filled when the caller reads
        // it.
        await main.LoadData();
        return main;
    }

    /// <summary>
    /// Fills the claim up to the confirmation: the first offered invoice ticked and one invoice
    /// added by hand, the company's account and no other aid.
    /// </summary>
    internal static async Task<CompensationConfirmationViewModel> Claim(SharedApp app, string invoiceNumber, string date)
    {
        // Beginning the process must land on the company-information page, or the cast on the next
        // line fails.
        await (await OpenMain(app)).BeginProcessCommand.ExecuteAsync(null);
        var contacts = Top<CompensationCompanyInformationViewModel>(app);
        contacts.EmailInputTextChangedCommand.Execute("office@agrolux.md");
        contacts.PhoneInputTextChangedCommand.Execute("+37322123456");
        await contacts.NextStepCommand.ExecuteAsync(null);

        var bills = Top<CompensationBillsViewModel>(app);
        // The first offered invoice is ticked before CheckBillsCommand runs; the hand-added bill
        // then gets all its fields in one tuple assignment, with the date passed as text.
        bills.DefaultBills[0].IsSelected = true;
        bills.CheckBillsCommand.Execute(true);
        bills.AddBillCommand.Execute(null);
        var bill = bills.CustomBills[0];
        (bill.Id, bill.Nlc, bill.Date, bill.Quantity, bill.Tension, bill.Provider) = (invoiceNumber, "NLC-100234", date, 900, "JT", "Premier Energy");
        await bills.NextStepCommand.ExecuteAsync(null);

        var accounts = Top<CompensationAccountsViewModel>(app);
        await accounts.GetIbanList();
        // The IBAN list is fetched before the first entry can be selected, and Validate is called
        // only after the selection and the aid flag are set.
        accounts.Ibans[0].IsSelected = true;
        accounts.AidRequired = true;
        accounts.Validate();
        await accounts.NextStepCommand.ExecuteAsync(null);
        return Top<CompensationConfirmationViewModel>(app);
    }

    /// <summary>
    /// Runs the confirmation and returns the alert it shows, answered.
    /// </summary>
    internal static async Task<string> Submit(CompensationConfirmationViewModel confirmation)
    {
        confirmation.IsConsentSelected = true;
        // The command is started but not awaited because it stays pending while its alert waits
        // for an answer; the test polls for the alert, keeps its text, answers Continue, and only
        // then awaits the command.
        var submitting = confirmation.NextStepCommand.ExecuteAsync(null);
        await Until(() => PhoneEssentials.Pending != null);
        var alert = PhoneEssentials.Pending.Text;
        PhoneEssentials.Answer(Translations.Continue);
        await submitting;
        return alert;
    }

    [Fact]
    public async Task Job1_TheEligibleCompaniesAndTheirFiledApplicationsAreListed()
    {
        var app = await SignedIn(backend);
        await Ui(async () =>
        {
            var main = await OpenMain(app);
            // Both filed applications from the backend's data are listed, and loading has
            // finished.
            Assert.Contains(main.Applications, a => a.RequestNumber == "CMP-2026-000118" && a.RequestorCompanyName == "Agro Lux SRL");
            Assert.Contains(main.Applications, a => a.RequestNumber == "CMP-2026-000207");
            Assert.False(main.IsBusy);

            await main.BeginProcessCommand.ExecuteAsync(null);
            // Beginning a claim offers exactly one eligible company, checked by its name and IDNO
            // together.
            var company = Assert.Single(Top<CompensationCompanyInformationViewModel>(app).Companies);
            Assert.Equal(("Agro Lux SRL", "1003600012344"), (company.Name, company.Idno));
        });
    }

    [Fact]
    public async Task Job2_AFiledApplicationOpensWithItsInvoicesAmountAndReason()
    {
        var app = await SignedIn(backend);
        await Ui(async () =>
        {
            var main = await OpenMain(app);
            // The application is chosen by request number and passed as the command parameter. The
            // details page formats the date day.month.year, joins the invoice numbers into
            // BillsList and shows the refusal cause.
            await main.ShowDetailsPageCommand.ExecuteAsync(main.Applications.Single(a => a.RequestNumber == "CMP-2026-000207"));
            var details = Top<CompensationDetailsViewModel>(app);
            Assert.Equal("02.03.2026", details.FormattedDate);
            Assert.Equal("FE-2026-0215", details.BillsList);
            Assert.True(details.CauseVisible);
            Assert.StartsWith("Factura nu a fost achitată", details.Cause);
        });
    }

    [Fact]
    public async Task Job3_AClaimIsFiledThroughTheStepsAndThenListed()
    {
        var app = await SignedIn(backend);
        await Ui(async () =>
        {
            // In English the invoice date is still read day first.
            var culture = CultureInfo.CurrentCulture;
            // Under en-US a numeric date is read month first, so a day of 31 in the month position
            // would be out of range; finally puts the previous culture back even if an assertion
            // fails.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            try
            {
                var confirmation = await Claim(app, "FE-2026-0130", "31.01.2026");
                Assert.Equal(("Agro Lux SRL", "office@agrolux.md", "MD24AG000225100013104168"), (confirmation.CurrentCompany.Name, confirmation.CurrentEmail, confirmation.IbanSelected.IbanNumber));
                // The confirmation's DefaultBills holds only the single ticked invoice.
                Assert.Equal("FE-2026-0311", Assert.Single(confirmation.DefaultBills).InvoiceNumber);
                Assert.Contains(Translations.CompensationSuccessMessageTitle, await Submit(confirmation));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            // Answering the success alert returns the app to the dashboard.
            Assert.Equal("//DashboardPage", app.Location);

            var main = await OpenMain(app);
            // The new claim is found through its hand-added invoice; its status is 1, and the
            // ticked invoice is listed before the added one.
            var filed = main.Applications.Single(a => a.Invoices.Any(i => i.InvoiceNumber == "FE-2026-0130"));
            Assert.Equal(1, filed.Status);
            Assert.Equal(new[] { "FE-2026-0311", "FE-2026-0130" }, filed.Invoices.Select(i => i.InvoiceNumber));
            // The invoice now in a claim is no longer offered.
            await main.BeginProcessCommand.ExecuteAsync(null);
            Assert.DoesNotContain(Top<CompensationCompanyInformationViewModel>(app).Companies[0].Invoices, i => i.InvoiceNumber == "FE-2026-0311");
        });
    }

    [Fact]
    public async Task Job4_TheLegalTextBehindTheConsentOpens()
    {
        var app = await SignedIn(backend);
        // The view model is resolved directly, without opening its page, and its link command runs
        // on the UI thread; PhoneEssentials.Opened records what the phone was asked to open.
        await Ui(() => app.Get<CompensationConfirmationViewModel>().NavigateLinkCommand.ExecuteAsync(null));
        Assert.Contains("[open] https://monitorul.gov.md/ro/monitorul/view/pdf/3033#page=49", PhoneEssentials.Opened);
    }
}
