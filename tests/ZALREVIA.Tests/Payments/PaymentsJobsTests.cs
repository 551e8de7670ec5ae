using Microsoft.Extensions.DependencyInjection;
using ZALREVIA.Payments.Enums;
using ZALREVIA.Payments.Network;
using ZALREVIA.Payments.ViewModels.PaymentProcess;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using Xunit.Abstractions;
using static ZALREVIA.Tests.Payments.PaymentsApp;

namespace ZALREVIA.Tests.Payments;

/// <summary>
/// One test a payment job, through the part's pages, view models and services on the phone
/// stand-in, against the backend stand-in.
/// </summary>
[Collection(BackendCollection.Name)]
public class PaymentsJobsTests(BackendFixture backend, ITestOutputHelper output)
{
    [Fact]
    public async Task Job1_TheDashboardTileOpensThePaymentsTabWhichLeadsToEachJob()
    {
        var app = new PaymentsApp(backend);
        var container = app.Get<IDashboardItemsContainer>();
        foreach (var loader in app.Get<IEnumerable<IDashboardItemsLoader>>())
            loader.AddDashboardItems();

        await Ui(async () => container.DashboardItems.Single(i => i.NameTranslation == Translations.Payments).GoToCommand.Execute(null));
        await Until(() => app.Location == "//PaymentsMainPage");

        foreach (var (entry, route) in new[] { (Translations.SearchAService, "SearchServicePage"), (Translations.Verification, "VerifyInvoiceNumberPage"),
            (Translations.Templates, "TemplatesMainPage"), (Translations.PaymentsHistory, "PaymentsHistoryMainPage"),
            (Translations.AccountsReceivingPayments, "BankAccountsPage"), (Translations.VoucherCultural, "VoucherCulturalPage") })
        {
            app.Phone.Go("//PaymentsMainPage");
            output.WriteLine(app.Phone.Tap(entry));
            Assert.Equal("//PaymentsMainPage/" + route, app.Location);
        }
    }

    [Fact]
    public void Job2_AServiceToPayIsFoundByItsName()
    {
        var app = new PaymentsApp(backend);
        app.Phone.Go("//PaymentsMainPage/SearchServicePage");

        var found = app.Phone.Type("2", "AMENZI");

        Assert.Contains("Amenzi pentru contravenții rutiere", found);
        Assert.DoesNotContain("pașaport", found);
        Assert.Contains("Inspectoratul General al Poliției", app.Phone.Tap("Amenzi pentru contravenții rutiere"));
        Assert.EndsWith("/FormInitialPage", app.Location);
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

        Assert.Contains(Translations.NameError, app.Phone.Tap(Translations.Next));
        Assert.EndsWith("/FormStepPage", app.Location);

        app.Phone.Type("8", "Ion Popescu");
        var summary = app.Phone.Tap(Translations.Next);
        Assert.Contains("150.00 MDL", summary);
        app.Phone.Tap(Translations.PayNow);

        var payment = app.ViewModel<PaymentProcessMainViewModel>().PaymentData;
        var invoice = (await new InvoicesServices().GetInvoiceDetails(payment.InvoiceId)).data;
        Assert.Equal((OrderStatus.Active, 150m, "Ion Popescu"), (invoice.Status, invoice.TotalAmountDue.Value, invoice.CustomerName));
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
        Assert.Equal(new[] { ("JBL", 200d), ("CSJ", 50.5d) }, invoice.Lines.Select(l => (l.LineID, l.Amount)));
    }
}
