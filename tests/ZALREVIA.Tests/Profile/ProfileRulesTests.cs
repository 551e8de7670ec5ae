/*
 * Checks Profile rules by driving view models taken from a signed-in app: a role of another
 * company is refused, a message fails to load, a problem report has an empty description, and a
 * card is abandoned at the bank. The callbacks a view would supply are replaced with empty or
 * recording delegates, and Dispose calls Unbind after each test.
 */
using Microsoft.Maui.Storage;
using ZALREVIA.Profile;
using ZALREVIA.Profile.Models;
using ZALREVIA.Profile.ViewModels;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.Profile.ProfileJobsTests;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.Profile;

/// <summary>
/// The rules and error paths that the Profile jobs rest on.
/// </summary>
[Collection(BackendCollection.Name)]
public class ProfileRulesTests(BackendFixture backend) : IDisposable
{
    /// <summary>
    /// xUnit disposes the class after every test, so Unbind runs after each one.
    /// </summary>
    public void Dispose() => Unbind();

    [Fact]
    public async Task ARoleOfACompanyNotTheCitizensIsRefusedAndThePersonStays()
    {
        var app = await SignedIn(backend);
        var vm = app.Get<ProfileViewModel>();
        // A view normally supplies this callback; an empty one lets the command run without a
        // page.
        vm.CloseRolesBottomSheet = () => { };
        // The token is read before the role change so it can be compared afterwards.
        var token = await SecureStorage.GetAsync("access_token");

        await Ui(async () =>
        {
            await vm.OnAppearing();
            await vm.SelectRoleCommand.ExecuteAsync(new RoleModel { Name = "Alt SRL", Idno = "1009600099999", IsLegal = true });
        });

        // The person stays selected, the juridical flag stays false and the stored token is
        // unchanged.
        Assert.Equal("Ion Popescu", vm.CurrentRole.Name);
        Assert.False(Preferences.Get("selected_role_juridical", false));
        Assert.Equal(token, await SecureStorage.GetAsync("access_token"));
    }

    [Fact]
    public async Task AMessageThatDoesNotLoadShowsNoResultsAndAnError()
    {
        var app = await SignedIn(backend);
        var vm = app.Get<NotificationDetailsViewModel>();
        var snacks = new List<bool>();
        vm.ShowSnackMessage = (ok, _) => snacks.Add(ok);

        await Ui(async () =>
        {
            // A random message id finds nothing; the read flag is set as the page's navigation
            // would set it.
            vm.ApplyQueryAttributes(new Dictionary<string, object> { ["MessageId"] = Guid.NewGuid().ToString(), ["Read"] = true });
            // Polls inside the UI call because the load finishes asynchronously.
            await Until(() => vm.ShowNoResults);
        });

        Assert.False(vm.ShowDetails);
        // Exactly one snack is shown, and it is an error.
        Assert.Equal(new[] { false }, snacks);
    }

    [Fact]
    public async Task AReportWithAnEmptyDescriptionIsRefused()
    {
        var app = await SignedIn(backend);
        var vm = app.Get<ReportProblemViewModel>();
        var snacks = new List<(bool, string)>();
        vm.CloseTypeListDialog = () => { };
        vm.ShowSnackMessage = (ok, text) => snacks.Add((ok, text));

        await Ui(async () =>
        {
            vm.OnAppearing();
            // Picks the first problem type but leaves the description empty.
            vm.ProblemClickedCommand.Execute(vm.Problems[0]);
            await vm.SendProblemCommand.ExecuteAsync(null);
        });

        Assert.False(vm.SendButtonClickable);
        // The snack carries the error text exactly as shown here.
        Assert.Equal((false, "Something is wrong!"), snacks.Single());
    }

    [Fact]
    public async Task ACardNotYetEnteredAtTheBankAddsNothing()
    {
        // Records the query passed to the bank page.
        var bankPage = new QueryCapture();
        var (_, vm) = await Cards(backend, bankPage);

        await Ui(async () =>
        {
            var cards = vm.MyCardsList.Count;
            // Confirming leads to the bank page with a transaction id; returning from the callback
            // with no card entered must leave the count of cards unchanged.
            vm.ConfirmSelectedCardCommand.Execute(null);
            await Until(() => bankPage.Query.ContainsKey("transactionId"));
            vm.ApplyQueryAttributes(new Dictionary<string, object> { ["return_from_callback"] = true });
            await Until(() => !vm.IsRequestOngoing);
            Assert.Equal(cards, vm.MyCardsList.Count);
        });
    }
}
