/*
 * Checks payment rules on invoices opened through NewInvoiceToPay: the fee and bank commission a
 * legal person pays, a service that forbids card payment to legal persons, a declined 3-D Secure
 * check, and a search for an unknown invoice number. Each test builds its own signed-in
 * PaymentsApp over the shared backend.
 */
using ZALREVIA.Payments.Enums;
using ZALREVIA.Payments.Network;
using ZALREVIA.Payments.ViewModels.Invoice;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.Payments;

/// <summary>
/// The rules and error paths that the payment jobs rest on.
/// </summary>
[Collection(BackendCollection.Name)]
public class PaymentsRulesTests(BackendFixture backend)
{
    [Fact]
    public async Task ALegalPersonPaysTheMPayFeeAndAcceptsTheBanksCommissionBeforeACardPayment()
    {
        var app = new PaymentsApp(backend);
        // Customer type "2" is the legal person here, and the test expects a 1.20 fee on 100.00,
        // which gives 101.20.
        var payment = await app.NewInvoiceToPay(100, customerType: "2");
        Assert.Equal(("101.20", "100.00"), (payment.PaymentData.Amount, payment.PaymentData.SimpleBaseAmount));
        Assert.True(payment.FeesContainerVisible);

        // Cards are tapped by their masked label, and choosing this card asks the citizen to
        // accept a 1.50% commission.
        app.Phone.Tap("•• " + payment.Cards.First(c => c.IsMDCard).CardNumber);
        Assert.Contains("1.50%", app.Phone.Render());
        app.Phone.Tap(Translations.Yes);

        // Accepting adds 1.50% of the 100.00 base, which is 1.50, to 101.20 and gives 102.70.
        Assert.Equal("102.70", payment.PaymentData.Amount);
        Assert.EndsWith("/InvoiceDetailsPage", app.Location);
    }

    [Fact]
    public async Task ACardPaymentForbiddenToLegalPersonsLeavesNothingToPayWith()
    {
        var app = new PaymentsApp(backend);
        // This service and payee forbid card payment to a legal person.
        var payment = await app.NewInvoiceToPay(50, customerType: "2", serviceId: "IMP01", payee: "SFS-IMP");

        // The payment methods are settled after the page opens, so the test waits for the empty
        // page.
        await Until(() => payment.ShowEmptyPage);
        Assert.True(payment.CardPaymentProhibited && !payment.MiaPayVisible && !payment.GooglePayVisible);
    }

    [Fact]
    public async Task AThreeDSecureRefusalIsReportedAndLeavesTheInvoiceUnpaid()
    {
        var app = new PaymentsApp(backend);
        var invoiceId = (await app.NewInvoiceToPay(30)).PaymentData.InvoiceId;
        app.Phone.Tap(Translations.AddNewCard);
        app.Phone.Tap(Translations.Continue);
        // Cancelling the 3-D Secure step declines the payment.
        app.Phone.Tap("Anulează");

        await Until(() => app.Phone.Render().Contains(Translations.PaymentErrorDeclinded));
        app.Phone.Render();
        app.Phone.Tap(Translations.Continue);
        await Until(() => app.Location == "//PaymentsMainPage");
        // Reads the invoice through the service to show that it is still active.
        Assert.Equal(OrderStatus.Active, (await new InvoicesServices().GetInvoiceDetails(invoiceId)).data.Status);
    }

    [Fact]
    public void AnUnknownInvoiceNumberFindsNothing()
    {
        var app = new PaymentsApp(backend);
        app.Phone.Go("//PaymentsMainPage/VerifyInvoiceNumberPage");
        // Types a number the backend does not know.
        app.Phone.Type("2", "2026999999");

        Assert.Contains(Translations.NoResultsFound, app.Phone.Tap(Translations.Search));
        Assert.EndsWith("/VerifyInvoiceNumberPage", app.Location);
    }
}
