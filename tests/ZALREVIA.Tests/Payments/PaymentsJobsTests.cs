/*
 * Drives each payment job through the Payments screens. Every test builds its own signed-in
 * PaymentsApp against the single in-process backend that the "backend" collection shares. Taps,
 * typing and date picks aim at visible text or at numbered screen controls, and each returns the
 * rendered screen, which the asserts search. Results are then checked a second time from the
 * backend, read through the part's own services (InvoicesServices, PaymentsTemplatesService).
 * Because the backend is shared, what one test writes, such as paid invoices, a deleted template
 * or added accounts, stays for the tests that run after it. Each test that looks up an invoice by
 * number uses a different number.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using System.Text.RegularExpressions;
using ZALREVIA.Payments.Enums;
using ZALREVIA.Payments.Network;
using ZALREVIA.Payments.ViewModels;
using ZALREVIA.Payments.ViewModels.Forms;
using ZALREVIA.Payments.ViewModels.Invoice;
using ZALREVIA.Payments.ViewModels.PaymentProcess;
using ZALREVIA.Phone;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.Payments;

/// <summary>
/// One test a payment job, through the part's pages, view models and services on the phone
/// stand-in, against the backend stand-in.
/// </summary>
[Collection(BackendCollection.Name)]
public class PaymentsJobsTests(BackendFixture backend)
{
    [Fact]
    public async Task Job1_TheDashboardTileOpensThePaymentsTabWhichLeadsToEachJob()
    {
        var app = new PaymentsApp(backend);
        // The container stays empty until every loader has added its items, which is why the
        // loaders run before the tile is looked up.
        var container = app.Get<IDashboardItemsContainer>();
        foreach (var loader in app.Get<IEnumerable<IDashboardItemsLoader>>())
            loader.AddDashboardItems();

        var tile = container.DashboardItems.Single(i => i.NameTranslation == Translations.Payments);
        // GoToCommand is cast to the async relay command so the navigation can be awaited inside
        // Ui.
        await Ui(() => ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)tile.GoToCommand).ExecuteAsync(null));
        // Shell navigation ends later, so the location is waited for rather than read at once.
        await Until(() => app.Location == "//PaymentsMainPage");

        foreach (var (entry, route) in new[] { (Translations.SearchAService, "SearchServicePage"), (Translations.Verification, "VerifyInvoiceNumberPage"),
            (Translations.Templates, "TemplatesMainPage"), (Translations.PaymentsHistory, "PaymentsHistoryMainPage"),
            (Translations.AccountsReceivingPayments, "BankAccountsPage"), (Translations.VoucherCultural, "VoucherCulturalPage") })
        {
            // Each entry is tapped from the main page, so each expected location is exactly one
            // route below the tab.
            app.Phone.Go("//PaymentsMainPage");
            app.Phone.Tap(entry);
            Assert.Equal("//PaymentsMainPage/" + route, app.Location);
        }
    }

    [Fact]
    public void Job2_AServiceToPayIsFoundByItsName()
    {
        var app = new PaymentsApp(backend);
        app.Phone.Go("//PaymentsMainPage/SearchServicePage");

        // "AMENZI" finding the fine shows that the search ignores case.
        var found = app.Phone.Type("2", "AMENZI");

        Assert.Contains("Amenzi pentru contravenții rutiere", found);
        Assert.DoesNotContain("pașaport", found);
        Assert.DoesNotContain("Amenzi", app.Phone.Type("2", "amenzi & taxe")); // the whole text is searched
        // The search is typed again to bring the results back after the "&" query emptied them.
        app.Phone.Type("2", "AMENZI");
        Assert.Contains("Inspectoratul General al Poliției", app.Phone.Tap("Amenzi pentru contravenții rutiere"));
        Assert.EndsWith("/FormInitialPage", app.Location);

        FillRoadFine(app);
        app.Phone.Type("6", "200");
        Assert.Contains("entry: \"2001234567891\"", app.Phone.Tap("7")); // the profile icon fills the saved IDNP, not the typed part
        // FieldsValids only becomes true once every required field on the step holds a valid
        // value.
        Assert.True(app.ViewModel<FormStepViewModel>().FieldsValids);
        Assert.Contains("Data și ora contravenției", app.Phone.Tap(Translations.Next));
    }

    // The road-fine form, from its first page, filled in for an individual.
    static void FillRoadFine(PaymentsApp app)
    {
        // These two taps choose to fill the form in and pick the individual customer type; the
        // numbered fields typed below are those of that form.
        app.Phone.Tap(Translations.Complete);
        app.Phone.Tap(Translations.Individual);
        app.Phone.Type("6", "2001234567891");
        app.Phone.Type("8", "Ion Popescu");
        app.Phone.Type("10", "PV-2026-0042");
        app.Phone.Type("14", "300");
        // The date goes in through the picker, not by typing.
        app.Phone.Pick("13", "2026-06-01");
    }

    [Fact]
    public async Task Job3_AServiceFormCreatesTheInvoiceAndAnEmptyRequiredFieldIsRefused()
    {
        var app = new PaymentsApp(backend);
        app.Phone.Go("//PaymentsMainPage/SearchServicePage");
        app.Phone.Type("2", "pașaport");
        app.Phone.Tap("Taxa pentru eliberarea pașaportului");
        app.Phone.Tap(Translations.Complete);
        app.Phone.Tap(Translations.Individual);
        app.Phone.Type("6", "2001234567891");
        app.Phone.Type("10", "ion@example.md");
        app.Phone.Type("11", "150");

        // With the name left empty, Next shows NameError and the page stays on the step.
        Assert.Contains(Translations.NameError, app.Phone.Tap(Translations.Next));
        Assert.EndsWith("/FormStepPage", app.Location);
        // A single letter is also refused, so the name needs more than one character.
        app.Phone.Type("8", "I");
        Assert.Contains(Translations.NameError, app.Phone.Tap(Translations.Next));
        Assert.EndsWith("/FormStepPage", app.Location);

        app.Phone.Type("8", "Ion Popescu");
        var summary = app.Phone.Tap(Translations.Next);
        // The summary shows the amount with two decimals and the currency.
        Assert.Contains("150.00 MDL", summary);
        app.Phone.Tap(Translations.PayNow);

        var payment = app.ViewModel<PaymentProcessMainViewModel>().PaymentData;
        // The invoice is read back from the backend by the id the payment view model holds, apart
        // from what the screen shows.
        var invoice = (await new InvoicesServices().GetInvoiceDetails(payment.InvoiceId)).data;
        // The status is still Active because the invoice has only been opened for payment, not
        // paid.
        Assert.Equal((OrderStatus.Active, 150m, "Ion Popescu"), (invoice.Status, invoice.TotalAmountDue.Value, invoice.CustomerName));
        // The e-mail typed into control 10 is stored as the invoice property "email".
        Assert.Equal("ion@example.md", invoice.Properties.Single(p => p.Name == "email").Value);
    }

    [Fact]
    public async Task Job4_AServiceWithSeveralPayeesSplitsTheInvoiceBetweenThem()
    {
        var app = new PaymentsApp(backend);
        app.Phone.Go("//PaymentsMainPage/SearchServicePage");
        app.Phone.Type("2", "instanța");
        app.Phone.Tap("Taxa de stat pentru cererile depuse în instanța de judecată");
        app.Phone.Tap(Translations.Complete);
        // The "50,5" amount is typed with a comma and is expected to read as 50.5, which makes the
        // 250.50 total.
        foreach (var (court, amount) in new[] { ("Judecătoria Bălți", "200"), ("Curtea Supremă de Justiție", "50,5") })
        {
            app.Phone.Tap(Translations.AddService);
            app.Phone.Tap(court);
            app.Phone.Type("2", amount);
            app.Phone.Tap("4");
        }
        app.Phone.Tap(Translations.Next);
        app.Phone.Tap(Translations.Individual);
        app.Phone.Type("6", "2001234567891");
        app.Phone.Tap("9");
        app.Phone.Type("10", "2-1500/2026");
        var summary = app.Phone.Tap(Translations.Next);
        Assert.Contains("250.50 MDL", summary);
        app.Phone.Tap(Translations.PayNow);

        var payment = app.ViewModel<PaymentProcessMainViewModel>().PaymentData;
        var invoice = (await new InvoicesServices().GetInvoiceDetails(payment.InvoiceId)).data;
        // Each court becomes its own invoice line with its own code, in the order the courts were
        // added.
        Assert.Equal(new[] { ("JBL", 200d), ("CSJ", 50.5d) }, invoice.Lines.Select(l => (l.LineID, l.Amount)));
    }

    [Fact]
    public async Task Job5_APaymentIsMadeWithANewCardASavedCardAWalletOrAnInstantMiaPayment()
    {
        var app = new PaymentsApp(backend);
        // The number of saved cards is taken before paying with a new one.
        var cards = (await app.NewInvoiceToPay(10)).Cards.Count;
        app.Phone.Tap(Translations.AddNewCard);
        app.Phone.Tap(Translations.Continue);
        app.Phone.Tap("Confirmă plata");
        await Until(() => app.ViewModel<InvoiceDetailsViewModel>()?.StatusName == Translations.Paid);

        // The new card is saved after the payment, so the next invoice lists one more card.
        Assert.Equal(cards + 1, (await app.NewInvoiceToPay(11)).Cards.Count);
        // Saved cards are shown as "•• " followed by the card number. Tapping the last one, the
        // card just added, pays straight away.
        app.Phone.Tap("•• " + app.ViewModel<PaymentProcessMainViewModel>().Cards.Last().CardNumber);
        await Until(() => app.ViewModel<InvoiceDetailsViewModel>()?.StatusName == Translations.Paid);

        await app.NewInvoiceToPay(12);
        app.Phone.Tap("Google Pay");
        await Until(() => app.ViewModel<InvoiceDetailsViewModel>()?.StatusName == Translations.Paid);

        var invoiceId = (await app.NewInvoiceToPay(13)).PaymentData.InvoiceId;
        app.Phone.Tap("MIA");
        var qr = app.ViewModel<WebViewViewModel>().Link;
        // The external open is recorded in PhoneEssentials.Opened with an "[open] " prefix.
        Assert.Contains("[open] " + qr, PhoneEssentials.Opened);
        using (var http = new HttpClient())
            await http.GetStringAsync(Regex.Match(await http.GetStringAsync(qr), "href=\"([^\"]+)\">Confirmă").Groups[1].Value.Insert(0, backend.BaseUrl));
        // Every lifecycle service's resume handler is run, as when the user comes back to the app;
        // the Paid status is waited for only after that.
        await Ui(() => Task.WhenAll(app.Get<IEnumerable<ILifecycleService>>().Select(s => s.OnResumedAsync())));
        await Until(() => app.ViewModel<InvoiceDetailsViewModel>()?.StatusName == Translations.Paid);
        Assert.Equal(invoiceId, app.ViewModel<InvoiceDetailsViewModel>().UiModel.MPayInvoiceNumber);
    }

    [Fact]
    public async Task Job6_ThePaymentsResultIsFetchedAndShownAsAReceipt()
    {
        var app = new PaymentsApp(backend);
        var payment = await app.NewInvoiceToPay(20);
        app.Phone.Tap("•• " + payment.Cards.First().CardNumber);
        await Until(() => app.ViewModel<InvoiceDetailsViewModel>()?.StatusName == Translations.Paid);

        var receipt = app.ViewModel<InvoiceDetailsViewModel>();
        // The amount is compared as the formatted text "20.00", not as a number.
        Assert.Equal((payment.PaymentData.InvoiceId, "20.00", "MAIB", Translations.PaidTo), (receipt.UiModel.MPayInvoiceNumber, receipt.UiModel.Amount, receipt.UiModel.PaymentProvider, receipt.UiModel.InvoiceUserNameTitle));
        // Once paid, the receipt shows its action buttons and hides Pay now.
        Assert.True(receipt.ShowActionButtons && !receipt.ShowPayNowButton);
        Assert.Equal(OrderStatus.Paid, (await new InvoicesServices().GetInvoiceDetails(payment.PaymentData.InvoiceId)).data.Status);
    }

    [Fact]
    public async Task Job7_AnInvoiceFoundByItsNumberIsPaid()
    {
        var app = new PaymentsApp(backend);
        app.Phone.Go("//PaymentsMainPage/VerifyInvoiceNumberPage");
        // Invoice 2026000105 starts unpaid in the backend and is paid by this test, so the other
        // tests use other numbers.
        app.Phone.Type("2", "2026000105");
        var invoice = app.Phone.Tap(Translations.Search);
        Assert.Contains(Translations.Unpaid, invoice);
        Assert.Contains("450.00 MDL", invoice);

        app.Phone.Tap(Translations.PayNow);
        app.Phone.Tap("•• " + app.ViewModel<PaymentProcessMainViewModel>().Cards.First().CardNumber);
        await Until(() => app.ViewModel<InvoiceDetailsViewModel>()?.StatusName == Translations.Paid);
        Assert.Equal("2026000105", app.ViewModel<InvoiceDetailsViewModel>().UiModel.MPayInvoiceNumber);
    }

    [Fact]
    public async Task Job8_APaidInvoicesReceiptIsSharedAsAPdfAndItsNumberCopied()
    {
        var app = new PaymentsApp(backend);
        app.Phone.Go("//PaymentsMainPage/VerifyInvoiceNumberPage");
        app.Phone.Type("2", "2026000101");
        Assert.Contains(Translations.Paid, app.Phone.Tap(Translations.Search));

        app.Phone.Tap(Translations.Share);
        var shared = PhoneEssentials.Opened.Last(o => o.StartsWith("[share]"));
        // The share entry holds the file path after its first ": ". The PDF is read as text so
        // that its header and plain strings can be checked.
        var pdf = File.ReadAllText(shared[(shared.IndexOf(": ") + 2)..]);
        Assert.StartsWith("%PDF", pdf);
        Assert.Contains("Chitanta de plata", pdf);
        Assert.Contains("2026000101", pdf);

        app.Phone.Tap("2026000101");
        // Tapping the invoice number copies it to the clipboard.
        Assert.Equal("2026000101", await Clipboard.Default.GetTextAsync());
    }

    [Fact]
    public void Job9_ThePaymentNoteIsSentByEmail()
    {
        var app = new PaymentsApp(backend);
        app.Phone.Go("//PaymentsMainPage/VerifyInvoiceNumberPage");
        app.Phone.Type("2", "2026000102");
        app.Phone.Tap(Translations.Search);
        app.Phone.Tap(Translations.SendThePaymentNoteByEmail);
        app.Phone.Type("2", "ion@example.md");

        Assert.Contains(Translations.MessageWasSent, app.Phone.Tap(Translations.Send));
    }

    [Fact]
    public void Job10_PaymentHistoryShowsMoneyReceivedAndIsFilteredByDatesAndTextToAReceipt()
    {
        var app = new PaymentsApp(backend);
        app.Phone.Go("//PaymentsMainPage/PaymentsHistoryMainPage");
        // Received amounts are shown with a thousands separator, as in 1,060.00.
        Assert.Contains("Compensație pentru transport 1,060.00 MDL", app.Phone.Tap(Translations.MoneyReceived));
        var payin = app.Phone.Tap("1,060.00 MDL");
        Assert.Contains("PO-563010", payin);
        Assert.Contains("2001234567891", payin);

        app.Phone.Go("//PaymentsMainPage/PaymentsHistoryMainPage");
        app.Phone.Tap(Translations.PaymentsMade);
        app.Phone.Tap("6");
        // The range runs from 80 to 30 days before today, so which payments fall inside it depends
        // on the day the test runs.
        app.Phone.Pick("10", DateTime.Today.AddDays(-80).ToString("yyyy-MM-dd"));
        app.Phone.Pick("13", DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd"));
        app.Phone.Type("7", "pașaport");
        var found = app.Phone.Tap(Translations.Apply);

        Assert.Contains("Taxa pentru eliberarea pașaportului 950.00 MDL", found);
        // The text filter drops the 312.40 payment that the date range alone would also have let
        // through.
        Assert.DoesNotContain("312.40", found);
        var receipt = app.Phone.Tap("950.00 MDL");
        Assert.Contains(Translations.Paid, receipt);
        Assert.Contains("2026000101", receipt);
    }

    [Fact]
    public async Task Job11_ASavedTemplateIsPaidFromEditedAndDeleted()
    {
        var app = new PaymentsApp(backend);
        app.Phone.Go("//PaymentsMainPage/TemplatesMainPage");
        app.Phone.Tap("Impozit casa Orhei");
        app.Phone.Tap(Translations.Apply);
        app.Phone.Type("15", "");
        // With field 15 cleared, Pay now shows DefaultTextError and stays on the template details
        // page.
        Assert.Contains(Translations.DefaultTextError, app.Phone.Tap(Translations.PayNow));
        Assert.EndsWith("/TemplatesDetailsPage", app.Location);
        // The refused attempt leaves the stored template with its five properties.
        Assert.Equal(5, (await new PaymentsTemplatesService().GetTemplateById("1")).data.InvoiceProperties.Count);
        app.Phone.Type("15", "6401213045");
        app.Phone.Type("16", "");
        app.Phone.Tap(Translations.PayNow);
        // An empty amount is refused in the same way, without leaving the page.
        Assert.EndsWith("/TemplatesDetailsPage", app.Location);
        app.Phone.Type("16", "312.40");
        app.Phone.Type("7", "2001234567891");
        // The first Pay now shows the summary with the amount; the second, on the next line, opens
        // the payment.
        Assert.Contains("312.40 MDL", app.Phone.Tap(Translations.PayNow));
        app.Phone.Tap(Translations.PayNow);
        Assert.Equal(312.40m, (await new InvoicesServices().GetInvoiceDetails(app.ViewModel<PaymentProcessMainViewModel>().PaymentData.InvoiceId)).data.TotalAmountDue);

        app.Phone.Go("//PaymentsMainPage/TemplatesMainPage");
        app.Phone.Tap("Examen auto categoria B");
        app.Phone.Tap(Translations.Edit);
        app.Phone.Type("3", "Examen auto B, teorie");
        app.Phone.Type("8", "2001234567891");
        app.Phone.Type("16", "175");
        Assert.Contains("Examen auto B, teorie", app.Phone.Tap(Translations.Save));
        // The edit is saved to the backend template "2" as the amount of its only service order.
        Assert.Equal(175m, (await new PaymentsTemplatesService().GetTemplateById("2")).data.ServiceOrders.Single().Amount);

        app.Phone.Tap("Impozit casa Orhei");
        app.Phone.Tap(Translations.Delete);
        // Deleting takes two taps, and the second confirms it; after that the template is gone
        // from the list.
        Assert.DoesNotContain("Impozit casa Orhei", app.Phone.Tap(Translations.Delete));
        Assert.DoesNotContain((await new PaymentsTemplatesService().GetTemplateList()).data, t => t.Id == "1");

        // A template saved with a road fine takes a new date on both template pages, and is paid.
        app.Phone.Go("//PaymentsMainPage/SearchServicePage");
        app.Phone.Type("2", "amenzi");
        app.Phone.Tap("Amenzi pentru contravenții rutiere");
        FillRoadFine(app);
        app.Phone.Tap(Translations.Next);
        app.Phone.Tap("2");
        app.Phone.Tap(Translations.PayNow);
        app.Phone.Tap("•• " + app.ViewModel<PaymentProcessMainViewModel>().Cards.First().CardNumber);
        await Until(() => app.ViewModel<InvoiceDetailsViewModel>()?.StatusName == Translations.Paid);
        app.Phone.Go("//PaymentsMainPage/TemplatesMainPage");
        app.Phone.Tap("Amenzi pentru contravenții rutiere");
        app.Phone.Tap(Translations.Edit);
        // The template's date is changed on the edit page, and a different one is then picked on
        // the apply page before paying.
        app.Phone.Pick("15", "2026-11-21");
        app.Phone.Tap(Translations.Save);
        app.Phone.Tap("Amenzi pentru contravenții rutiere");
        app.Phone.Tap(Translations.Apply);
        app.Phone.Pick("14", "2026-11-22");
        Assert.Contains("300.00 MDL", app.Phone.Tap(Translations.PayNow));
        app.Phone.Tap(Translations.PayNow);
        var invoice = (await new InvoicesServices().GetInvoiceDetails(app.ViewModel<PaymentProcessMainViewModel>().PaymentData.InvoiceId)).data;
        // The invoice keeps the date picked last, written in the current culture's short date
        // format.
        Assert.Contains(invoice.Properties, p => p.Value == new DateTime(2026, 11, 22).ToShortDateString());
    }

    [Fact]
    public void Job12_TheAccountsThatReceiveMyPaymentsAreListedSearchedAndShown()
    {
        var app = new PaymentsApp(backend);
        Assert.Contains("MD24AG000225100013104168", app.Phone.Go("//PaymentsMainPage/BankAccountsPage"));
        app.Phone.Tap(Translations.SearchByNameOrCode);
        // "ingrijirea" without its diacritics still finds "îngrijirea", so the search ignores
        // diacritics.
        var found = app.Phone.Type("2", "ingrijirea");
        Assert.Contains("Indemnizație lunară pentru îngrijirea copilului MD24AG000225100013104168", found);
        Assert.DoesNotContain("Salariu", found);

        var details = app.Phone.Tap("Indemnizație lunară pentru îngrijirea copilului");
        Assert.Contains("Casa Națională de Asigurări Sociale", details);
        Assert.Contains("ILC01", details);
    }

    [Fact]
    public void Job13_AnAccountIsAddedForASocialPaymentAndForASalaryMovedAndRemoved()
    {
        var app = new PaymentsApp(backend);
        app.Phone.Go("//PaymentsMainPage/BankAccountsPage");
        app.Phone.Tap(Translations.AddAccount);
        app.Phone.Tap(Translations.SocialBenefits);
        app.Phone.Tap(Translations.Select);
        app.Phone.Tap("Ajutor social");
        app.Phone.Tap(Translations.Select);
        app.Phone.Tap("MD65ML000002251000123456");
        var list = app.Phone.Tap(Translations.Save);
        // The account line shows the payment name, the account-number labels and the account
        // number.
        Assert.Contains("Ajutor social Număr de cont Număr cont MD65ML000002251000123456", list);
        Assert.Contains(Translations.AddedSuccessfully, list);

        app.Phone.Tap(Translations.AddAccount);
        app.Phone.Tap(Translations.SalaryPayments);
        app.Phone.Tap("2");
        app.Phone.Tap("Regia Apă-Canal");
        app.Phone.Tap("4");
        app.Phone.Tap("Premii și alte plăți");
        var accounts = app.Phone.Tap("6");
        // The salary account list does not offer the account already tied to the social payment.
        Assert.DoesNotContain("MD65ML000002251000123456", accounts);
        app.Phone.Tap("MD11VI000002259000654321");
        Assert.Contains("Premii și alte plăți Număr de cont Număr cont MD11VI000002259000654321", app.Phone.Tap(Translations.Save));

        app.Phone.Tap("Ajutor social");
        app.Phone.Tap(Translations.Edit);
        app.Phone.Tap("2");
        app.Phone.Tap("MD24AG000225100013104168");
        // Editing moves "Ajutor social" to another account, and the save reports Updated instead
        // of AddedSuccessfully.
        list = app.Phone.Tap(Translations.Save);
        Assert.Contains("Ajutor social Număr de cont Număr cont MD24AG000225100013104168", list);
        Assert.Contains(Translations.Updated, list);

        app.Phone.Tap("Premii și alte plăți");
        app.Phone.Tap(Translations.Eliminate);
        // Removing an account takes two Eliminate taps, and the second confirms it.
        Assert.DoesNotContain("Premii și alte plăți", app.Phone.Tap(Translations.Eliminate));
    }

    [Fact]
    public void Job14_TheCulturalVouchersBalanceIsShown()
    {
        var app = new PaymentsApp(backend);
        var voucher = app.Phone.Go("//PaymentsMainPage/VoucherCulturalPage");

        Assert.Contains("500", voucher);
        // The expected end date is today minus 100 days plus one year, written as dd.MM.yy.
        Assert.Contains(string.Format(Translations.VoucherActiveUntil, DateTime.Today.AddDays(-100).AddYears(1).ToString("dd.MM.yy")), voucher);
        app.Phone.Tap("www.vouchercultural.md");
        // The site link opens in the app's web view, not outside the app.
        Assert.Equal("https://vouchercultural.md/", app.ViewModel<WebViewViewModel>().Link);
    }

    [Fact]
    public async Task Job15_APaymentQrCodeAndAPaymentLinkOpenTheirInvoice()
    {
        var app = new PaymentsApp(backend);
        app.Phone.Go("//DashboardPage");
        // Exactly one QR handler must accept the pay link. Its fourth colon-separated part is the
        // invoice number followed by two more characters, and the details page is expected to show
        // only the number.
        var qr = app.Get<IEnumerable<IQrDataHandler>>().Single(h => h.CanHandle("https://mpay.gov.md/qr/pay?code=1:1:1:2026000104XX"));
        await Ui(() => qr.HandleAsync("https://mpay.gov.md/qr/pay?code=1:1:1:2026000104XX"));
        await Until(() => app.ViewModel<InvoiceDetailsViewModel>()?.UiModel?.MPayInvoiceNumber == "2026000104");

        app.Phone.Go("//DashboardPage");
        // Exactly one app-link handler must accept the invoice link.
        var link = app.Get<IEnumerable<IAppLinkHandler>>().Single(h => h.CanHandle("zalrevia://invoices/2026000103"));
        await Ui(() => link.HandleAsync("zalrevia://invoices/2026000103"));
        await Until(() => app.ViewModel<InvoiceDetailsViewModel>()?.UiModel?.MPayInvoiceNumber == "2026000103");
        app.Phone.Render();
        // Tapping control 1 on the details page leads back to the dashboard, where the link was
        // handled.
        app.Phone.Tap("1");
        Assert.Equal("//DashboardPage", app.Location);
    }
}
