/*
 * Checks the refusals that the Compensation flow rests on, reusing the jobs tests' helpers to sign
 * in, open pages and fill a claim. Each test starts from a freshly signed-in app. It asserts both
 * the message shown and that the location stayed on the page that refused.
 */
using Microsoft.Maui.Storage;
using ZALREVIA.Compensation.ViewModels;
using ZALREVIA.Phone;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.Compensation.CompensationJobsTests;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.Compensation;

/// <summary>
/// The rules and error paths the Compensation jobs rest on.
/// </summary>
[Collection(BackendCollection.Name)]
public class CompensationRulesTests(BackendFixture backend)
{
    [Fact]
    public async Task WithNoStoredCompanyThePageCloses()
    {
        var app = await SignedIn(backend);
        // The stored company is removed after sign-in but before the main page loads, so opening
        // the page sends the app back to the dashboard.
        SecureStorage.Remove("company_data");
        await Ui(async () =>
        {
            await OpenMain(app);
            Assert.Equal("//DashboardPage", app.Location);
        });
    }

    [Fact]
    public async Task AnInvalidEmailKeepsTheFirstStepClosed()
    {
        var app = await SignedIn(backend);
        await Ui(async () =>
        {
            await (await OpenMain(app)).BeginProcessCommand.ExecuteAsync(null);
            var contacts = Top<CompensationCompanyInformationViewModel>(app);
            // The phone number is entered first so that only the email decides IsButtonAvailable.
            // An address with no dot after the @ keeps the button off, and running NextStep anyway
            // leaves the app on the same page.
            contacts.PhoneInputTextChangedCommand.Execute("+37322123456");
            contacts.EmailInputTextChangedCommand.Execute("office@agrolux");
            Assert.False(contacts.IsButtonAvailable);
            await contacts.NextStepCommand.ExecuteAsync(null);
            Assert.EndsWith("/CompensationCompanyInformationPage", app.Location);
            contacts.EmailInputTextChangedCommand.Execute("office@agrolux.md");
            Assert.True(contacts.IsButtonAvailable);
        });
    }

    [Fact]
    public async Task TheBillsStepNeedsAnInvoiceAndRefusesAnAddedOneWithoutItsDate()
    {
        var app = await SignedIn(backend);
        await Ui(async () =>
        {
            await (await OpenMain(app)).BeginProcessCommand.ExecuteAsync(null);
            var contacts = Top<CompensationCompanyInformationViewModel>(app);
            contacts.EmailInputTextChangedCommand.Execute("office@agrolux.md");
            contacts.PhoneInputTextChangedCommand.Execute("+37322123456");
            await contacts.NextStepCommand.ExecuteAsync(null);
            var bills = Top<CompensationBillsViewModel>(app);
            // With no invoice ticked and none added, the step cannot run.
            Assert.False(bills.NextStepCommand.CanExecute(null));

            bills.AddBillCommand.Execute(null);
            bills.AddBillCommand.Execute(null);
            // Two bills are added and the first is removed; the one left is renumbered to 1.
            bills.RemoveBill(bills.CustomBills[0]);
            Assert.Equal(1, Assert.Single(bills.CustomBills).Number);
            Assert.True(bills.NextStepCommand.CanExecute(null));
            // Only the number is set and no date, so the step may run but the app answers with the
            // generic error alert; as in Submit, the command is awaited only after that alert is
            // answered.
            bills.CustomBills[0].Id = "FE-2026-0131";
            var next = bills.NextStepCommand.ExecuteAsync(null);
            await Until(() => PhoneEssentials.Pending != null);
            Assert.Contains(Translations.DefaultTextError, PhoneEssentials.Pending.Text);
            PhoneEssentials.Answer(Translations.Continue);
            await next;
            Assert.EndsWith("/CompensationBillsPage", app.Location);
        });
    }

    [Fact]
    public async Task AnInvoiceAlreadyInAClaimIsRefusedWithItsMessage()
    {
        var app = await SignedIn(backend);
        await Ui(async () =>
        {
            // The invoice number given here already belongs to a claim in the backend's data.
            // Submitting shows the uniqueness error and leaves the app on the confirmation page.
            var confirmation = await Claim(app, "FE-2026-0120", "31.01.2026");
            Assert.Contains(Translations.CompensationUniqueInvoiceNumberError, await Submit(confirmation));
            Assert.EndsWith("/CompensationConfirmationPage", app.Location);
        });
    }
}
