/*
 * Checks three MPower rules through the composed app, against the backend shared by the xUnit
 * collection. A scanned verification link goes to the handler that accepts it and opens that
 * power's details, while a code the citizen is not party to only raises a not-found alert. The
 * main page asks a signed-out citizen to authenticate and loads the powers afterwards. A new power
 * missing a required field stops on step three with the server's message but is still kept as a
 * draft. Each test builds its own MPowerApp.
 */
using ZALREVIA.MPower.Enums;
using ZALREVIA.MPower.Interfaces.Qr;
using ZALREVIA.MPower.Models;
using ZALREVIA.MPower.ViewModels;
using ZALREVIA.MPower.Views;
using ZALREVIA.Payments.Views.Forms.CustomControls;
using ZALREVIA.Phone;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Views;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.MPower;

/// <summary>
/// The rules and error paths that the MPower jobs rest on.
/// </summary>
[Collection(BackendCollection.Name)]
public class MPowerRulesTests(BackendFixture backend)
{
    [Fact]
    public async Task AScannedPowerQrCodeOpensThePowerWithThatCode()
    {
        var app = new MPowerApp(backend);
        await app.SignIn();
        const string qr = "https://mpower.example/verify?code=W8X2Y6Z0A4B8C2D6";

        // First takes the earliest registered handler whose CanHandle accepts the link, so
        // registration order decides between handlers that both accept it; the IsType check below
        // confirms the power handler won.
        var handler = app.Get<IEnumerable<IQrDataHandler>>().First(h => h.CanHandle(qr));
        await Ui(() => handler.HandleAsync(qr));

        Assert.IsType<PowerQrDataHandler>(handler);
        var details = await app.Shown<EPowerDetailsViewModel>(typeof(EPowerDetailsPage));
        // The details are filled in after the page is shown, so the test waits for a code before
        // comparing.
        await Until(() => details.PowerDetails.Code != null);
        Assert.Equal(("W8X2Y6Z0A4B8C2D6", "Gheorghe Lungu"), (details.PowerDetails.Code, details.PowerDetails.AuthorizingContextName));

        // A power between two other people is none of mine: its code is not found and no page opens.
        var pages = app.Shell.Navigation.NavigationStack.Count;
        // The scan is started but not awaited, because the handler waits on an alert that must be
        // answered before its task can finish.
        var scan = Ui(() => handler.HandleAsync("https://mpower.example/verify?code=P1Q5R9S3T7U1V5W9"));
        // Pending is the alert on screen; the null-conditional with == true keeps the wait false
        // until an alert exists whose text names the unknown code.
        await Until(() => PhoneEssentials.Pending?.Text.Contains($"{Translations.TheCode} P1Q5R9S3T7U1V5W9 {Translations.CodeNotFound}") == true);
        PhoneEssentials.Answer("OK");
        await scan;
        // An unchanged stack depth shows that no page was pushed for the unknown code.
        Assert.Equal(pages, app.Shell.Navigation.NavigationStack.Count);
    }

    [Fact]
    public async Task WithoutSignInTheMainPageAsksForItAndLoadsThePowersAfter()
    {
        var app = new MPowerApp(backend);
        // Navigates straight to the main page without signing in, so the page itself must offer
        // authentication.
        app.Phone.Go("//EPowerMainPage");
        var vm = await app.Shown<EPowerMainViewModel>(typeof(EPowerMainPage));
        var sheet = app.Page.FindByName<BottomSheet>("AuthBottomSheet");
        await Until(() => sheet.IsSheetOpen);
        Assert.Empty(vm.Powers);

        // Running the command completes sign-in; the powers then load and the sheet closes, which
        // the next lines wait for and check.
        await Ui(() => vm.AuthenticateCommand.ExecuteAsync(null));

        await Until(() => vm.Powers.Count > 0);
        Assert.False(sheet.IsSheetOpen);
        // After this sign-in the shell is expected to sit on the PIN registration route.
        Assert.Equal("//RegisterPinPage", app.Shell.CurrentState.Location.ToString());
    }

    [Fact]
    public async Task ANewPowerLackingARequiredFieldStaysADraftWithTheServersMessage()
    {
        var app = new MPowerApp(backend);
        await app.SignIn();
        var main = await app.OpenMain();
        await Ui(() => main.AddEmpowermentCommand.ExecuteAsync(null));
        var first = await app.Shown<NewPowerViewModel>(typeof(NewPowerPage));
        Assert.Equal("Ion Popescu", first.NameSurname);
        await Ui(() => first.ContinueCommand.ExecuteAsync(null));

        var step2 = await app.Shown<NewPowerStep2ViewModel>(typeof(NewPowerStep2Page));
        await Until(() => step2.Powers.Count > 0);
        await Ui(async () =>
        {
            // The search term must narrow the list to exactly one power; Assert.Single fails if it
            // matches none or several.
            step2.SearchTextChangedCommand.Execute("certificatelor");
            step2.ItemSelectedCommand.Execute(Assert.Single(step2.Powers));
            ((Entry)app.Page.FindByName<IdnpInputField>("CommisionerIdnp").FindByName("IdnpEntry")).Text = "2007890123459";
            // Next runs in the same UI call so the selection and the typed IDNP are in place when
            // step two moves on.
            await step2.GoToNextStepCommand.ExecuteAsync(null);
        });
        var step3 = await app.Shown<NewPowerStep3ViewModel>(typeof(NewPowerStep3Page));
        // Step three is advanced with its fields left empty, so the server rejects the power.
        await Ui(() => step3.GoToNextStepCommand.ExecuteAsync(null));

        // The snack shows the server's message text unchanged, and the page stays on step three.
        Assert.Equal("Câmpul „Tipul certificatului” este obligatoriu.",
            app.Page.FindByName<BottomSnack>("BottomSnack").FindByName<Label>("MeesageText").Text);
        Assert.IsType<NewPowerStep3Page>(app.Page);
        // Open finds the power by the id step three holds, which shows the rejected power was
        // stored as a draft.
        var draft = await app.Open<PowerDraftViewModel>(p => p.Id == step3.NewPower.Id, typeof(PowerDraftPage));
        await Until(() => draft.PowerDetails.Code != null);
        // Compared as one tuple so a failure reports both the authorized name and the State value.
        Assert.Equal(("Ana Moraru", 1), (draft.PowerDetails.AuthorizedName, draft.PowerDetails.State));
    }
}
