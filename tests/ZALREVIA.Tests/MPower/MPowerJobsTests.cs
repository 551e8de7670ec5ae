/*
 * Runs nine user jobs of the powers part against the backend, each on a fresh MPowerApp signed in
 * by Start. Tests reach pages through MPowerApp.Open, which pages the main list until a matching
 * power appears and selects it, then wait with Shown and Until, because navigation and loading
 * finish asynchronously. View-model commands and control changes are wrapped in Ui. Signing hands
 * off to the MSign page, where SignOnMSign taps confirm or cancel, and the app then returns to a
 * result page or the main page. Several jobs change server data, by revoking, suspending or
 * editing a power, and reopen the power to read what was stored.
 */
using Microsoft.Maui.ApplicationModel.DataTransfer;
using ZALREVIA.MPower.Enums;
using ZALREVIA.MPower.Models;
using ZALREVIA.MPower.ViewModels;
using ZALREVIA.MPower.Views;
using ZALREVIA.Payments.Components;
using ZALREVIA.Payments.Views.Forms.CustomControls;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.MPower;

/// <summary>
/// One test a job of the MPower part, through its pages and view models as the app joins them.
/// </summary>
[Collection(BackendCollection.Name)]
public class MPowerJobsTests(BackendFixture backend)
{
    /// <summary>
    /// Each test gets its own app, signed in before any page opens, since the main list and details
    /// need an authenticated session.
    /// </summary>
    async Task<MPowerApp> Start()
    {
        var app = new MPowerApp(backend);
        await app.SignIn();
        return app;
    }

    [Fact]
    public async Task Job1_MyPowersAreFilteredSearchedAndPaged()
    {
        var app = await Start();
        // The tile is found by its translated title, the way the dashboard shows it, and running
        // its command must land on the absolute route of the powers shell item.
        var tile = app.Get<DashboardViewModel>().DashboardItems.Single(i => i.NameTranslation == Translations.MPowerModuleTitle);
        await Ui(async () => tile.GoToCommand.Execute(null));
        await Until(() => app.Shell.CurrentState.Location.ToString() == "//EPowerMainPage");
        var vm = await app.OpenMain();

        await Ui(async () =>
        {
            // The first page holds five powers. LoadMore appends the next page, so the count must
            // grow past five, and the list shown first holds only giving powers.
            Assert.Equal(5, vm.Powers.Count);
            vm.LoadMoreCommand.Execute(null);
            Assert.True(vm.Powers.Count > 5);
            Assert.All(vm.Powers, p => Assert.Equal(PowerType.Giving, p.Type));

            // The Valid filter keeps only valid powers. The AllFilter control on the page is then
            // run with its own keyword, as a tap would, and it restores the first page of five,
            // which includes other statuses.
            vm.FilterSelectedCommand.Execute(PowerStatus.Valid);
            Assert.NotEmpty(vm.Powers);
            Assert.All(vm.Powers, p => Assert.Equal(PowerStatus.Valid, p.Status));
            var all = app.Page.FindByName<FilterItem>("AllFilter");
            all.FilterItemSelected.Execute(all.FilterKeyword);
            Assert.Equal(5, vm.Powers.Count);
            Assert.Contains(vm.Powers, p => p.Status != PowerStatus.Valid);

            // The second section switches the list to received powers.
            vm.SecondSectionSelectedCommand.Execute(null);
            Assert.Contains(vm.Powers, p => p.DisplayName == "Ana Moraru");
            Assert.All(vm.Powers, p => Assert.Equal(PowerType.Receiving, p.Type));

            // A search for part of a type name narrows the received list to exactly one power.
            vm.SearchTextChangedCommand.Execute("postale");
            Assert.Equal("Ridicarea trimiterilor poștale", Assert.Single(vm.Powers).AuthorizationTypeName);
        });
    }

    [Fact]
    public async Task Job2_APowersCodeIsCopiedAndItsPdfDownloaded()
    {
        var app = await Start();
        // received: true makes Open switch to the second section first, because this code is only
        // found among received powers.
        var vm = await app.Open<EPowerDetailsViewModel>("D6E0F4G8H2J6K0L4", typeof(EPowerDetailsPage), received: true);
        // The details load after the page shows, so the test waits for the loaded code before
        // using the commands.
        await Until(() => vm.PowerDetails.Code == "D6E0F4G8H2J6K0L4");

        await Ui(async () =>
        {
            await vm.CopyCodeCommand.ExecuteAsync(null);
            await vm.DownloadPowerCommand.ExecuteAsync(null);
        });

        // The clipboard gets the raw code without spaces. The PDF is written to the app data
        // folder under the power's id and prints the code in groups of four.
        Assert.Equal("D6E0F4G8H2J6K0L4", await Clipboard.Default.GetTextAsync());
        var pdf = await File.ReadAllTextAsync(Path.Combine(FileSystem.AppDataDirectory, $"empowerment_{vm.Power.Id}.pdf"));
        Assert.StartsWith("%PDF", pdf);
        Assert.Contains("D6E0 F4G8 H2J6 K0L4", pdf);
        Assert.Contains("Vasile Popescu", pdf);
    }

    [Fact]
    public async Task Job3_APowerIsRevokedAfterSigning()
    {
        var app = await Start();
        var vm = await app.Open<EPowerDetailsViewModel>("K7M2P9Q4R1T8W3X6", typeof(EPowerDetailsPage));
        // CanRevoke turns true only once the details are loaded, so the revoke command waits for
        // it.
        await Until(() => vm.Power.CanRevoke);

        await Ui(async () =>
        {
            // The reason is typed through RevokeTextChanged before the command runs, since the
            // command sends it along.
            vm.RevokeTextChanged("Vehiculul a fost vândut");
            await vm.RevokeButtonTappedCommand.ExecuteAsync(null);
        });
        // Revoking goes through MSign: after the user confirms there, the app returns to the main
        // page.
        await app.SignOnMSign();

        var main = await app.Shown<EPowerMainViewModel>(typeof(EPowerMainPage));
        // Reopening fetches the stored power, which now has state 6 and an invalid status.
        var details = await app.Open<EPowerDetailsViewModel>("K7M2P9Q4R1T8W3X6", typeof(EPowerDetailsPage));
        await Until(() => details.PowerDetails.Code != null);
        Assert.Equal(6, details.PowerDetails.State);
        Assert.Equal(PowerStatus.Invalid, details.Power.Status);
    }

    [Fact]
    public async Task Job4_APowerIsSuspendedAfterSigning()
    {
        var app = await Start();
        var vm = await app.Open<EPowerDetailsViewModel>("V5W9X3Y7Z1A5B9C3", typeof(EPowerDetailsPage));
        await Until(() => vm.Power.CanSuspend);

        await Ui(async () =>
        {
            // The end date is set on the page's picker directly, three days from today, and the
            // stored ToDate must come back as the same day.
            app.Page.FindByName<DatePicker>("ToDatePicker").Date = DateTime.Today.AddDays(3);
            vm.SuspendTextChanged("Plecare din țară");
            await vm.SuspendButtonTappedCommand.ExecuteAsync(null);
        });
        // As with revoking, confirming on MSign completes the suspension and leads back to the
        // main page.
        await app.SignOnMSign();

        await app.Shown<EPowerMainViewModel>(typeof(EPowerMainPage));
        var details = await app.Open<EPowerDetailsViewModel>("V5W9X3Y7Z1A5B9C3", typeof(EPowerDetailsPage));
        await Until(() => details.PowerDetails.Code != null);
        // The suspended power now has state 5.
        Assert.Equal(5, details.PowerDetails.State);
        Assert.Equal(DateTime.Today.AddDays(3), details.PowerDetails.StateData.ToDate);
    }

    [Fact]
    public async Task Job5_ASignedPowerShowsTheResultAndLeadsToItsDetails()
    {
        var app = await Start();
        // Selecting a draft in the list opens PowerDraftPage rather than the details page.
        var draft = await app.Open<PowerDraftViewModel>("C5D9E3F7G1H5J9K3", typeof(PowerDraftPage));
        await Until(() => draft.PowerDetails.Code != null);

        await Ui(() => draft.SignDraftCommand.ExecuteAsync(null));
        // Cancelling on MSign leads to SignedPowerPage, which shows the refused result.
        await app.SignOnMSign(confirm: false);
        var refused = await app.Shown<SignedPowerViewModel>(typeof(SignedPowerPage));
        await Until(() => refused.PowerDetails.Code != null);
        await Ui(() => refused.SignPowerCommand.ExecuteAsync(null));
        // Retrying from the refused page opens SignActionPage again. Its Back command returns to
        // the same refused view model instance, still unsigned.
        var leaving = await app.Shown<SignActionViewModel>(typeof(SignActionPage));
        await Ui(() => leaving.BackCommand.ExecuteAsync(null));
        Assert.Same(refused, await app.Shown<SignedPowerViewModel>(typeof(SignedPowerPage)));
        Assert.False(refused.SignedSuccessfully); // back from the MSign page without signing
        await Ui(() => refused.SignPowerCommand.ExecuteAsync(null));
        await app.SignOnMSign();

        // Confirming produces a new SignedPowerViewModel instance, so waiting for one that differs
        // from refused tells the new result apart from the old one.
        await Until(() => app.Page?.BindingContext is SignedPowerViewModel s && s != refused);
        var signed = (SignedPowerViewModel)app.Page.BindingContext;
        // The result shows the translated label followed by the code in groups of four, and names
        // the action as granting.
        await Until(() => signed.Code == $"{Translations.Code} C5D9 E3F7 G1H5 J9K3");
        Assert.True(signed.SignedSuccessfully);
        Assert.Equal(Translations.Granting, signed.ActionName);
        // From the result, the details command opens the power's details, which now report it as
        // valid.
        await Ui(() => signed.GoToPowerDetailsCommand.ExecuteAsync(null));
        var details = await app.Shown<EPowerDetailsViewModel>(typeof(EPowerDetailsPage));
        await Until(() => details.PowerDetails.Code == "C5D9E3F7G1H5J9K3");
        Assert.Equal(PowerStatus.Valid, details.Power.Status);
    }

    [Fact]
    public async Task Job6_APowerIsVerifiedByItsTypedOrScannedCodeAndAShortCodeIsRefused()
    {
        var app = await Start();
        var vm = await app.OpenMain();
        // The verify entry on the main page is filled directly, and the verify command reads it.
        var entry = app.Page.FindByName<Entry>("VerifyEntry");

        await Ui(async () =>
        {
            // A four-character code isn't matched: the not-found panel shows, with the typed code
            // placed between two translated texts.
            entry.Text = "P1Q5";
            vm.VerifyButtonTappedCommand.Execute(null);
        });
        await Until(() => vm.ShowNoVerifyResults);
        Assert.Equal($"{Translations.TheCode} P1Q5 {Translations.CodeNotFound}", vm.CodeNotFoundText);

        await Ui(async () =>
        {
            // TryAgain clears the not-found state before the full sixteen-character code is
            // entered.
            vm.TryAgainCommand.Execute(null);
            entry.Text = "P1Q5R9S3T7U1V5W9";
            vm.VerifyButtonTappedCommand.Execute(null);
        });
        var typed = await app.Shown<VerifyResultViewModel>(typeof(VerifyResultPage));
        // The result page shows the code in groups of four, together with the grantor and the
        // status from the server's answer.
        Assert.Equal("P1Q5 R9S3 T7U1 V5W9", typed.Code);
        Assert.Equal("Natalia Cebotari", typed.Result.Authorization.AuthorizingContextName);
        Assert.Equal(PowerStatus.Valid, typed.Result.Authorization.Status);

        vm = await app.OpenMain();
        await Ui(async () =>
        {
            // The scan command calls IQrService, which records its arguments. The test then passes
            // the scanned URL as the resultScanner query attribute, as navigation back from the
            // scanner would.
            await vm.ScanQrCodeCommand.ExecuteAsync(null);
            vm.ApplyQueryAttributes(new Dictionary<string, object> { ["resultScanner"] = "https://mpower.example/verify?code=P1Q5R9S3T7U1V5W9" });
        });
        // The scanner is asked to return to EPowerMainPage with handlers off, so the main page
        // reads the scanned text itself.
        Assert.Equal(("EPowerMainPage", false), app.Scanned);
        var scanned = await app.Shown<VerifyResultViewModel>(typeof(VerifyResultPage));
        // The code inside the scanned URL leads to the same power, whose authorized person is
        // checked here.
        Assert.Equal("Victor Ciobanu", scanned.Result.Authorization.AuthorizedName);
    }

    [Fact]
    public async Task Job7_APowerOnHoldIsShownWithItsCode()
    {
        var app = await Start();
        // A power on hold opens its own page, where the code can still be copied.
        var vm = await app.Open<OnHoldEmpowermentsViewModel>("U3V7W1X5Y9Z3A7B1", typeof(OnHoldEmpowermentPage));

        await Ui(() => vm.CopyCodeCommand.ExecuteAsync(null));

        // Code carries the translated label, while the clipboard gets the bare code.
        Assert.Equal($"{Translations.Code} U3V7W1X5Y9Z3A7B1", vm.Code);
        Assert.Equal("Elena Popescu", vm.Power.DisplayName);
        Assert.Equal("U3V7W1X5Y9Z3A7B1", await Clipboard.Default.GetTextAsync());
    }

    [Fact]
    public async Task Job8_ANewPowerIsCreatedFromItsTypeThroughTheWizardAndSigned()
    {
        var app = await Start();
        var main = await app.OpenMain();
        // ListTapped opens the list of power types from which a new power starts.
        await Ui(() => main.ListTappedCommand.ExecuteAsync(null));
        var types = await app.Shown<TypesOfPowersViewModel>(typeof(TypesOfPowersPage));
        await Until(() => types.Powers.Count > 0);

        await Ui(async () =>
        {
            // The second section lists only types allowed for legal persons. The test switches
            // back to the first section and searches down to a single type, which it then selects.
            types.SecondSectionSelectedCommand.Execute(null);
            Assert.All(types.Powers, t => Assert.Contains((int)PersonTypeEnum.Legal, t.AllowedPersonType));
            types.FirstSectionSelectedCommand.Execute(null);
            types.SearchTextChangedCommand.Execute("postale");
            await types.ItemSelectedCommand.ExecuteAsync(Assert.Single(types.Powers));
        });
        var step2 = await app.Shown<NewPowerStep2ViewModel>(typeof(NewPowerStep2Page));
        await Ui(async () =>
        {
            // The IDNP entry sits inside the IdnpInputField control, so it is reached through the
            // control's own named child.
            var commissioner = (Entry)app.Page.FindByName<IdnpInputField>("CommisionerIdnp").FindByName("IdnpEntry");
            commissioner.Text = "1002600012347";
            Assert.False(step2.EnableContinue); // a company's IDNO for an individual
            commissioner.Text = "2002345678904";
            // A valid individual number enables continuing to step three.
            Assert.True(step2.EnableContinue);
            await step2.GoToNextStepCommand.ExecuteAsync(null);
        });
        var step3 = await app.Shown<NewPowerStep3ViewModel>(typeof(NewPowerStep3Page));
        await Ui(async () =>
        {
            // Step three can continue with its defaults. The details typed here become the power's
            // mentions.
            Assert.True(step3.ContinueEnabled);
            step3.DetailsTextChanged("Doar scrisorile recomandate.");
            await step3.GoToNextStepCommand.ExecuteAsync(null);
        });
        await app.SignOnMSign();

        var signed = await app.Shown<SignedPowerViewModel>(typeof(SignedPowerPage));
        await Until(() => signed.PowerDetails.Code != null);
        Assert.True(signed.SignedSuccessfully);
        // The signed power carries the typed person, the chosen type and state 3. Its period runs
        // for one month from today, and the typed mentions are stored with it.
        Assert.Equal(("Maria Popescu", "Ridicarea trimiterilor poștale", 3), (signed.PowerDetails.AuthorizedName, signed.PowerDetails.AuthorizationTypeName, signed.PowerDetails.State));
        Assert.Equal(DateTime.Today.AddMonths(1), signed.PowerDetails.ValidTo);
        Assert.Equal("Doar scrisorile recomandate.", signed.PowerDetails.Mentions);
    }

    [Fact]
    public async Task Job9_ADraftIsEditedAndARefusedPowerReissued()
    {
        var app = await Start();
        var draft = await app.Open<PowerDraftViewModel>("F2G6H0J4K8L2M6N0", typeof(PowerDraftPage));
        await Until(() => draft.PowerDetails.Code != null);
        await Ui(() => draft.SignDraftCommand.ExecuteAsync(null));
        // Signing a draft whose VIN is missing shows the required-field message in the page's
        // bottom snack and stays on the draft page.
        Assert.Equal("Câmpul „Numărul de identificare (VIN)” este obligatoriu.",
            app.Page.FindByName<ZALREVIA.Shared.Views.BottomSnack>("BottomSnack").FindByName<Label>("MeesageText").Text);

        await Ui(() => draft.EditDraftCommand.ExecuteAsync(null));
        var edit = await app.Shown<EditDraftViewModel>(typeof(EditDraftPage));
        await Ui(async () =>
        {
            // The VIN field is found as the layout whose first child is its label; its entry sits
            // inside the Border at index 1.
            var vin = app.Page.GetVisualTreeDescendants().OfType<Layout>().Single(l => l.FirstOrDefault() is Label { Text: "Numărul de identificare (VIN)" });
            ((Entry)((Border)vin[1]).Content).Text = "WVWZZZ1KZAW000456";
            await edit.GoToNextStepCommand.ExecuteAsync(null);
        });
        // Saving the edit returns to the main page.
        await app.Shown<EPowerMainViewModel>(typeof(EPowerMainPage));

        // Edited picks the draft by status and authorized name rather than by code.
        bool Edited(PowerModel p) => p.Status == PowerStatus.Draft && p.AuthorizedName == "Andrei Rusu";
        draft = await app.Open<PowerDraftViewModel>(Edited, typeof(PowerDraftPage));
        await Until(() => draft.PowerDetails.Code != null);
        // The edited draft keeps its other custom values, including a date thirty days from today
        // in the stored format.
        Assert.Contains(draft.PowerDetails.CustomFieldValues, f => f.Value == "CHC 456");
        Assert.Contains(draft.PowerDetails.CustomFieldValues, f => f.Value == DateTime.Today.AddDays(30).ToString("yyyy-MM-dd'T'00:00:00"));
        await Ui(() => draft.SignDraftCommand.ExecuteAsync(null));
        // Cancelling on MSign after the edit gives a refused result.
        await app.SignOnMSign(confirm: false);

        var refused = await app.Shown<SignedPowerViewModel>(typeof(SignedPowerPage));
        await Until(() => refused.PowerDetails.Code != null);
        Assert.False(refused.SignedSuccessfully);
        await Ui(async () =>
        {
            // TryAgain followed by EditPower reopens the edit page for the refused power, which is
            // then saved unchanged.
            refused.TryAgainCommand.Execute(null);
            await refused.EditPowerCommand.ExecuteAsync(null);
        });
        edit = await app.Shown<EditDraftViewModel>(typeof(EditDraftPage));
        await Ui(() => edit.GoToNextStepCommand.ExecuteAsync(null));
        await app.Shown<EPowerMainViewModel>(typeof(EPowerMainPage));

        var reissued = await app.Open<PowerDraftViewModel>(Edited, typeof(PowerDraftPage));
        await Until(() => reissued.PowerDetails.Code != null);
        // The reissued draft keeps its type and the VIN typed earlier, and has no mentions.
        Assert.Equal("Înmatricularea și radierea vehiculelor", reissued.PowerDetails.AuthorizationTypeName);
        Assert.Null(reissued.PowerDetails.Mentions);
        Assert.Contains(reissued.PowerDetails.CustomFieldValues, f => f.Value == "WVWZZZ1KZAW000456");

        // Drafts that start after today, saved unchanged, keep their period and custom fields (a text box, a check box); an unset one shows empty.
        foreach (var (code, name, days) in new[] { ("G4H8J2K6L0M4N8P2", "Elena Popescu", "30"), ("R3S7T1U5V9W3X7Y1", "Gheorghe Lungu", "60") })
        {
            draft = await app.Open<PowerDraftViewModel>(code, typeof(PowerDraftPage));
            await Until(() => draft.PowerDetails.Code != null);
            // The custom values and the period are captured before editing, so they can be
            // compared after an unchanged save.
            var stored = draft.PowerDetails.CustomFieldValues.Select(f => f.Value).Append($"{draft.PowerDetails.ValidFrom} - {draft.PowerDetails.ValidTo}").ToList();
            await Ui(() => draft.EditDraftCommand.ExecuteAsync(null));
            edit = await app.Shown<EditDraftViewModel>(typeof(EditDraftPage));
            // Every input view on the edit page is checked for an unset value.
            Assert.DoesNotContain(app.Page.GetVisualTreeDescendants().OfType<InputView>(), i => i.Text == "null");
            // The days selector shows the length of the draft's period: thirty or sixty days.
            Assert.Equal(days, app.Page.FindByName<DefaultSelector>("CalculatedSuspendDays").Typed);
            await Ui(() => edit.GoToNextStepCommand.ExecuteAsync(null));
            await app.Shown<EPowerMainViewModel>(typeof(EPowerMainPage));
            var saved = await app.Open<PowerDraftViewModel>(p => p.Status == PowerStatus.Draft && p.AuthorizedName == name, typeof(PowerDraftPage));
            await Until(() => saved.PowerDetails.Code != null);
            // After saving unchanged, the values and the period must equal the captured ones, in
            // the same order.
            Assert.Equal(stored, saved.PowerDetails.CustomFieldValues.Select(f => f.Value).Append($"{saved.PowerDetails.ValidFrom} - {saved.PowerDetails.ValidTo}"));
        }
    }
}
