using Microsoft.Maui.Storage;
using ZALREVIA.Payments.Enums;
using ZALREVIA.Payments.ViewModels;
using ZALREVIA.Phone;
using ZALREVIA.Profile;
using ZALREVIA.Profile.ViewModels;
using ZALREVIA.Profile.ViewModels.SecureSettings;
using ZALREVIA.Profile.Views.SecureSettings;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Views.Popups;
using ZALREVIA.Tests.Infrastructure;
using ZALREVIA.Tests.Shared;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.Profile;

/// <summary>
/// One test a job of the Profile part, through its view models as AddProfileModule registers them.
/// </summary>
[Collection(BackendCollection.Name)]
public class ProfileJobsTests(BackendFixture backend) : IDisposable
{
    /// <summary>
    /// Static so that Bind calls made through the internal static helpers are recorded too. xUnit
    /// makes one instance per test and calls Dispose after it, so the list is emptied between
    /// tests.
    /// </summary>
    static readonly List<string> bound = new();

    /// <summary>
    /// Gives the routes bound here back, so that the app's own registrations (ProfileShellRoutes,
    /// PaymentsShellRoutes) can be made again by later tests.
    /// </summary>
    public void Dispose() => Unbind();

    /// <summary>
    /// Removes only routes added through Bind; routes set directly through SharedApp.Route, such as
    /// those in the SharedApp constructor, are not tracked here.
    /// </summary>
    internal static void Unbind()
    {
        // Clearing after the loop keeps a second Unbind call from removing the same routes again.
        foreach (var route in bound)
            Routing.UnRegisterRoute(route);
        bound.Clear();
    }

    /// <summary>
    /// Fails the test at this point if the first item of the authentication result is false, before
    /// any job step runs. Tests whose first steps need no session build SharedApp directly instead.
    /// </summary>
    internal static async Task<SharedApp> SignedIn(BackendFixture backend)
    {
        var app = new SharedApp(backend, builder => builder.AddProfileModule());
        Assert.True((await app.Get<IAuthenticationService>().Authenticate()).Item1);
        return app;
    }

    /// <summary>
    /// Points a route at a plain page bound to the view model (Shell hands it the query).
    /// </summary>
    internal static void Bind(string route, object viewModel)
    {
        // Recorded before registering so that Dispose can undo it. Some tests pass a null view
        // model, which gives a page with no binding context; that is enough when only the Shell
        // location is checked.
        bound.Add(route);
        // Route unregisters any earlier page for this name first. Each navigation builds a new
        // ContentPage, but all of them share this one view model instance.
        Route(route, () => new ContentPage { BindingContext = viewModel });
    }

    /// <summary>
    /// The saved cards of the signed-in citizen, loaded, with the bank's page standing at WebViewPage.
    /// </summary>
    internal static async Task<(SharedApp, MyCardsViewModel)> Cards(BackendFixture backend, QueryCapture bankPage)
    {
        var app = await SignedIn(backend);
        var vm = app.Get<MyCardsViewModel>();
        // No-op delegates, so any call to open or close the card-type sheet does nothing in the
        // test host.
        vm.OpenCardTypeBottomSheet = vm.CloseCardTypeBottomSheet = () => { };
        Bind("WebViewPage", bankPage);
        await Ui(async () =>
        {
            vm.OnAppearing();
            // An empty query stands in for a navigation that carries no parameters.
            vm.ApplyQueryAttributes(new Dictionary<string, object>());
            // Until polls every 25 ms up to 400 times, which is about 10 seconds, and then asserts
            // the condition.
            await Until(() => !vm.IsRequestOngoing && vm.MyCardsList.Count > 0);
        });
        return (app, vm);
    }

    /// <summary>
    /// Runs a command that asks for confirmation and gives the answer.
    /// </summary>
    internal static async Task Confirmed(SharedApp app, Func<Task> command, bool answer = true)
    {
        // The command is started but not awaited yet, because it waits on the confirmation popup.
        // Awaiting it here would wait on a popup nobody answers.
        var running = command();
        await Until(() => app.Popup<SimpleConfirmationPopup>() != null);
        // Close with the given answer settles the popup; the default of true accepts.
        app.Popup<SimpleConfirmationPopup>().Close(answer);
        // Awaiting last lets any exception from the command surface in the test.
        await running;
    }

    [Fact]
    public async Task Job1_TheHubSwitchesToACompanyAndBackOpensItsPagesAndSignsOut()
    {
        var app = new SharedApp(backend, builder => builder.AddProfileModule());
        var vm = app.Get<ProfileViewModel>();
        // Records whether the sign-in sheet was asked for. This shows that opening notifications
        // while signed out shows the sheet instead of navigating.
        var authSheet = false;
        vm.OpenAuthBottomSheet = () => authSheet = true;
        vm.CloseAuthBottomSheet = vm.OpenRolesBottomSheet = vm.CloseRolesBottomSheet = () => { };
        Bind("NotificationsPage", null);
        Bind("FaqsPage", null);

        await Ui(async () =>
        {
            await vm.OnAppearing();
            await vm.OpenPageCommand.ExecuteAsync("NotificationsPage");
            Assert.True(authSheet);
            await vm.OpenPageCommand.ExecuteAsync("FaqsPage");
            // The FAQ page opens without a session, unlike the notifications page just before.
            Assert.EndsWith("/FaqsPage", app.Location);
            await vm.AuthenticateCommand.ExecuteAsync(null);
            // Signing in from the hub ends at the absolute RegisterPinPage route.
            Assert.Equal("//RegisterPinPage", app.Location);
            Assert.Equal(new[] { "Ion Popescu", "Agro Lux SRL", "Tehno Service SRL" }, vm.Roles.Select(r => r.Name));
            // Kept so the next step can show that switching role yields a different access token.
            var personToken = await SecureStorage.GetAsync("access_token");

            // Selecting the second role, a company, sets the juridical flag, stores that role's
            // code under selected_role, and replaces the access token.
            await vm.SelectRoleCommand.ExecuteAsync(vm.Roles[1]);
            Assert.Equal("Agro Lux SRL", vm.CurrentRole.Name);
            Assert.True(Preferences.Get("selected_role_juridical", false));
            Assert.Equal("1003600012344", await SecureStorage.GetAsync("selected_role"));
            Assert.NotEqual(personToken, await SecureStorage.GetAsync("access_token"));

            // Switching back to the first role clears the juridical flag; Preferences.Get is given
            // true as its default so a missing key would fail.
            await vm.SelectRoleCommand.ExecuteAsync(vm.Roles[0]);
            Assert.Equal("Ion Popescu", vm.CurrentRole.Name);
            Assert.False(Preferences.Get("selected_role_juridical", true));
            // Signed in now, so the same page that earlier showed the sheet actually navigates.
            await vm.OpenPageCommand.ExecuteAsync("NotificationsPage");
            Assert.EndsWith("/NotificationsPage", app.Location);

            await vm.LogOutCommand.ExecuteAsync(null);
        });

        Assert.False(vm.IsAuthenticated);
        Assert.Empty(vm.Roles);
        // Logging out removes the refresh token as well as the roles and the signed-in state.
        Assert.Null(await SecureStorage.GetAsync("refresh_token"));
    }

    [Fact]
    public async Task Job2_AMessageOpensMarkedReadIsMarkedUnreadAndIsDeleted()
    {
        var app = await SignedIn(backend);
        var inbox = app.Get<NotificationsViewModel>();
        var details = app.Get<NotificationDetailsViewModel>();
        Bind("NotificationsPage", inbox);
        Bind("NotificationDetailsPage", details);

        await Ui(async () =>
        {
            // Navigating to the inbox first gives the details page a stack to be pushed onto.
            await app.Shell.GoToAsync("NotificationsPage");
            await inbox.OnAppearing();
            // Kept so that deleting one message can be checked as a drop of exactly one.
            var count = inbox.Messages.Count;
            Assert.True(count > 0);
            Assert.NotNull(new ZALREVIA.Shared.Models.API.Notifications.ProfileMessage().DisplayDate); // a message sent without its date
            // A search that must narrow the list to a single message; the empty search and reload
            // afterwards restore the full list.
            inbox.SearchText = "ridicare";
            await inbox.SearchCommand.ExecuteAsync(null);
            var message = Assert.Single(inbox.Messages);
            inbox.SearchText = "";
            await inbox.ReloadCommand.ExecuteAsync(null);
            // Looked up again by MessageId so that the object watched below comes from the
            // reloaded list.
            message = inbox.Messages.Single(m => m.MessageId == message.MessageId);

            await inbox.OpenMessageCommand.ExecuteAsync(message);
            // Opening the message marks it read; Until waits because the change arrives
            // asynchronously.
            await Until(() => message.Read);
            Assert.Equal("Actul de identitate este gata de ridicare", details.Message.Subject);

            details.MarkUnReadMessageCommand.Execute(null);
            await Until(() => !message.Read);
            inbox.SearchText = "ridicare";
            // Searching again checks that the unread state comes back from the backend and is not
            // only held in memory.
            await inbox.SearchCommand.ExecuteAsync(null);
            Assert.False(inbox.Messages.Single().Read);
            inbox.SearchText = "";
            await inbox.ReloadCommand.ExecuteAsync(null);

            // Removing asks for confirmation, and Confirmed accepts it.
            await Confirmed(app, () => details.RemoveMessageCommand.ExecuteAsync(null));
            await Until(() => inbox.Messages.Count == count - 1);
            Assert.DoesNotContain(inbox.Messages, m => m.MessageId == message.MessageId);
        });
    }

    [Fact]
    public async Task Job3_MyContactsShowThePhoneAndTheEmailAndLeadToMNotify()
    {
        var app = await SignedIn(backend);
        var vm = app.Get<MyContactsViewModel>();
        var phones = new CollectionView();

        await Ui(async () =>
        {
            // Passes each list view with a height; the first is 70 and the second 45.
            vm.InitializeData(phones, 70, new CollectionView(), 45);
            // Waits until the phone list view takes the height it was given, which shows the
            // contacts have loaded.
            await Until(() => phones.HeightRequest == 70);
            await vm.OpenMNotifyCommand.ExecuteAsync(null);
        });

        Assert.Equal("+37369123456", vm.PhoneList.Single().Contact);
        Assert.Equal("ion.popescu@example.md", vm.EmailList.Single().Contact);
        // PhoneEssentials.Opened records the links the app opens outside itself.
        Assert.Contains(PhoneEssentials.Opened, line => line.Contains("mnotify.gov.md"));
    }

    [Fact]
    public async Task Job4_TheLanguageNotificationsAndThemeAreSaved()
    {
        var app = new SharedApp(backend, builder => builder.AddProfileModule());
        var vm = app.Get<AppSettingsViewModel>();
        vm.CloseLanguageDialog = vm.CloseNotificationDialog = () => { };
        // Saved so that the finally block can restore the UI culture, keeping Russian from leaking
        // into later tests.
        var culture = System.Globalization.CultureInfo.CurrentUICulture;
        try
        {
            await Ui(() =>
            {
                vm.OnAppearing();
                vm.LanguageClickedCommand.Execute(vm.Languages.Single(l => l.Code == "ru"));
                // Picking a language retranslates the title straight away, inside the same UI
                // call.
                Assert.Equal("Настройки", vm.Title);
                vm.TurnOffNotificationCommand.Execute(null);
                vm.DarkThemeSelectedCommand.Execute(null);
                return Task.CompletedTask;
            });
            Assert.Equal("Уведомления отключены", vm.NotificationTitle);
        }
        finally
        {
            // Runs even when an assertion above fails.
            app.Get<LocalizationResourceManager.Maui.ILocalizationResourceManager>().CurrentCulture = culture;
        }

        // Checked after the Ui call, once all three choices have been written to Preferences.
        Assert.Equal("ru", Preferences.Get("language", ""));
        Assert.False(Preferences.Get("notification_preference", true));
        Assert.Equal("Dark", Preferences.Get("theme_preference", ""));
        Assert.Equal(AppTheme.Dark, Application.Current.UserAppTheme);
        Assert.Equal("checkbox_checked_white.png", vm.DarkThemeSource); // the theme's change keeps the choice ticked
    }

    [Fact]
    public async Task Job5_SecuritySettingsTurnOnBiometricsAndLeadToThePinSignaturesHistoryAndPolicies()
    {
        var app = await SignedIn(backend);
        var vm = app.Get<SecureSettingsViewModel>();
        vm.OpenAuthBottomSheet = vm.CloseAuthBottomSheet = () => { };
        // Bound with no view model, because only the resulting Shell location is checked.
        foreach (var route in new[] { "ElectronicSignaturePage", "HistoryAccessDataPage", "TermsAndConditionsPage" })
            Bind(route, null);
        var opened = new List<string>();

        await Ui(async () =>
        {
            // Turning biometrics on asks for confirmation first.
            await Confirmed(app, () => vm.SwitchBiometricsCommand.ExecuteAsync(null));
            foreach (var command in new[] { vm.UpdatePinCommand, vm.GoToElectronicSignaturePageCommand, vm.GoToHistoryAccesDataPageCommand, vm.ReadTermsAndConditionsCommand })
            {
                await command.ExecuteAsync(null);
                // Keeps the last segment of the location; UpdatePinPage is a route that SharedApp
                // itself registers.
                opened.Add(app.Location.Split('/').Last());
            }
            // The privacy policy opens outside the app, so it is checked through
            // PhoneEssentials.Opened rather than through the location.
            await vm.ReadPrivacePolicyCommand.ExecuteAsync(null);
        });

        Assert.True(vm.BioActivated);
        Assert.True(Preferences.Get("general.biometricAuthAvailable", false));
        Assert.Equal(new[] { "UpdatePinPage", "ElectronicSignaturePage", "HistoryAccessDataPage", "TermsAndConditionsPage" }, opened);
        Assert.Contains(PhoneEssentials.Opened, line => line.Contains("politica-de-confidentialitate"));
    }

    [Fact]
    public async Task Job6_TheSignaturesAreListedWithTheirValidityAndOneOpens()
    {
        var app = await SignedIn(backend);
        var details = app.Get<ElectronicSignatureDetailsViewModel>();
        Bind("ElectronicSignatureDetailsPage", details);

        await Ui(async () =>
        {
            var vm = app.Get<ElectronicSignatureViewModel>();
            // Nothing is called to load the list; the test only waits for all three signatures to
            // appear.
            await Until(() => vm.SignatureList.Count == 3);
            Assert.False(vm.SignatureList.Single(s => s.Organization == "Tehno Service SRL").Valability);
            // Opens the only valid signature, whose details are checked after the UI call.
            await vm.ListItem_ClickedCommand.ExecuteAsync(vm.SignatureList.Single(s => s.Valability));
        });

        Assert.Equal("5C0000A1B2C3D4E5F6", details.Model.CertificateSerialNumber);
    }

    [Fact]
    public async Task Job7_TheAccessHistoryIsFilteredByPeriodAndOneEntryOpens()
    {
        var app = await SignedIn(backend);
        var details = app.Get<HistoryAccessDetailsViewModel>();
        Bind("HistoryAccesDetailsPage", details);

        await Ui(async () =>
        {
            // A real page is built so that its DefaultSelector controls can be checked; the view
            // model is the page's own binding context.
            var page = new HistoryAccessDataPage();
            var vm = (HistoryAccessDataViewModel)page.BindingContext;
            await Until(() => vm.HistoryList.Count == 3);
            // The second period filter widens the list from 3 entries to 8.
            await vm.SelectRangeFilterClickedCommand.ExecuteAsync(DateFilterType.SecondFilter);
            Assert.Equal(8, vm.HistoryList.Count);
            await vm.SelectRangeFilterClickedCommand.ExecuteAsync(DateFilterType.Custom);
            Assert.True(vm.CustomFilterClicked);
            vm.FromDate = DateTime.Today.AddDays(-100);
            vm.ToDate = DateTime.Today.AddDays(-30);
            // The selectors must show the custom dates as dd.MM.yyyy, in the same order as From
            // and To.
            Assert.Equal(new[] { vm.FromDate, vm.ToDate }.Select(d => d?.ToString("dd.MM.yyyy")),
                page.GetVisualTreeDescendants().OfType<ZALREVIA.Payments.Components.DefaultSelector>().Select(s => s.Typed));
            await vm.ApplyOtherFiltersCommand.ExecuteAsync(null);
            // With the window set from 100 to 30 days back, the entries are 41, 67 and 98 days
            // old, all inside it.
            Assert.Equal(new[] { 41, 67, 98 }, vm.HistoryList.Select(h => (DateTime.Today - h.Time.Date).Days));
            // Opens the middle entry, the one 67 days old.
            await vm.OpenDetailsCommand.ExecuteAsync(vm.HistoryList[1]);
            await Until(() => details.Model != null);
        });

        Assert.Equal("Inspectoratul General al Poliției", details.Model.LegalEntity);
    }

    [Fact]
    public async Task Job8_ACardIsDeletedAndANewOneIsSavedThroughTheBankPage()
    {
        var bankPage = new QueryCapture();
        var (app, vm) = await Cards(backend, bankPage);
        // Bound after Cards so the page reuses the view model that has already loaded.
        Bind("MyCardsPage", vm);

        await Ui(async () =>
        {
            await app.Shell.GoToAsync("MyCardsPage");
            await Until(() => !vm.IsRequestOngoing && vm.MyCardsList.Count > 0);
            var card = vm.MyCardsList[0];
            // Deletes the first card after confirmation, then waits until no card with its CardId
            // remains.
            await Confirmed(app, () => vm.RemoveCardCommand.ExecuteAsync(card));
            await Until(() => !vm.IsRequestOngoing && !vm.MyCardsList.Any(c => c.CardId == card.CardId));

            // Choosing to add a card and confirming the type sends the app to WebViewPage with a
            // link.
            vm.AddNewCardCommand.Execute(null);
            vm.ConfirmSelectedCardCommand.Execute(null);
            await Until(() => bankPage.Query.ContainsKey("link"));
            Assert.True((bool)bankPage.Query["addNewCard"]);
            // Redirects are not followed, so the 302 from the backend, acting as the bank, can be
            // asserted as it is.
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            Assert.Equal(System.Net.HttpStatusCode.Redirect, (await http.GetAsync(bankPage.Query["link"] + "?cardNumber=5555666677778888")).StatusCode);
            // Coming back from the bank page reloads the saved cards, which should now include the
            // one ending in 8888.
            await new WebViewViewModel(app.Get<INavigationService>()).BackToProfile();
            await Until(() => vm.MyCardsList.Any(c => c.CardNumber.EndsWith("8888")));
        });

        Assert.Equal(CardTypes.Mastercard, vm.MyCardsList.Single(c => c.CardNumber.EndsWith("8888")).CardType);
    }

    [Fact]
    public async Task Job9_TheFaqOpensOneAnswerAtATime()
    {
        var app = new SharedApp(backend, builder => builder.AddProfileModule());
        var vm = app.Get<FaqsViewModel>();

        await Ui(async () =>
        {
            vm.OnAppearing();
            // Waits for all four questions to load.
            await Until(() => vm.FaqsList.Count == 4);
            await vm.ListItem_ClickedCommand.ExecuteAsync(vm.FaqsList[0]);
            await vm.ListItem_ClickedCommand.ExecuteAsync(vm.FaqsList[1]);
        });

        // Opening the second answer closes the first, so only index 1 stays open.
        Assert.Equal(new[] { false, true, false, false }, vm.FaqsList.Select(f => f.OpenedDetails));
        Assert.Equal("Ce fac dacă am uitat codul PIN?", vm.FaqsList[1].Subject);
    }

    [Fact]
    public async Task Job10_AProblemIsSentWithAScreenshotButNotWithoutADescription()
    {
        var app = await SignedIn(backend);
        var vm = app.Get<ReportProblemViewModel>();
        var snacks = new List<(bool, string)>();
        vm.OpenTypeListDialog = vm.CloseTypeListDialog = () => { };
        vm.ShowSnackMessage = (ok, text) => snacks.Add((ok, text));
        var screenshot = Path.Combine(PhoneEssentials.DataFolder, "ecran.png");
        File.WriteAllBytes(screenshot, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4f4YBAASZAcwPiojEAAAAAElFTkSuQmCC"));
        PhoneEssentials.Answers.Enqueue(screenshot);

        await Ui(async () =>
        {
            vm.OnAppearing();
            // Choosing a problem type alone does not enable sending.
            vm.ProblemClickedCommand.Execute(vm.Problems[1]);
            Assert.False(vm.SendButtonClickable);
            // The description field is set directly, bypassing any binding, so
            // CheckClickableButton is called by hand.
            vm.textDescriptionProblem = "Datele vehiculului nu sunt actuale";
            vm.CheckClickableButton();
            Assert.True(vm.SendButtonClickable);
            vm.LoadScreenshotCommand.Execute(null);
            await Until(() => vm.SelectedImages.Count == 1);
            await vm.SendProblemCommand.ExecuteAsync(null);
        });

        Assert.Equal((true, Translations.MessageWasSent), snacks.Single());
        // After a successful send the snack reports success and the chosen images are cleared.
        Assert.Empty(vm.SelectedImages);
    }

    [Fact]
    public async Task Job11_TheTermsOpenFromTheSecuritySettingsAndCloseBack()
    {
        var app = new SharedApp(backend, builder => builder.AddProfileModule());
        var vm = app.Get<TermsAndConditionsViewModel>();
        Bind("TermsAndConditionsPage", vm);

        await Ui(async () =>
        {
            // An absolute route first, so the terms page is pushed on top of the dashboard.
            await app.Shell.GoToAsync("//DashboardPage");
            await app.Get<SecureSettingsViewModel>().ReadTermsAndConditionsCommand.ExecuteAsync(null);
            Assert.Equal("//DashboardPage/TermsAndConditionsPage", app.Location);
            await vm.GoBackCommand.ExecuteAsync(null);
        });

        Assert.Equal("//DashboardPage", app.Location);
        // Checks that the translation resolves to real text and not to its key.
        Assert.NotEqual("TermsAndConditionsText", Translations.TermsAndConditionsText);
    }

    /// <summary>
    /// Stands for the bank's web page: keeps what the app hands it.
    /// </summary>
    internal class QueryCapture : IQueryAttributable
    {
        /// <summary>
        /// Starts empty, so ContainsKey can be polled before any navigation reaches the page.
        /// </summary>
        public IDictionary<string, object> Query { get; private set; } = new Dictionary<string, object>();

        /// <summary>
        /// Copies the dictionary, so later changes to the one Shell passed in do not alter what was
        /// captured.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query) => Query = new Dictionary<string, object>(query);
    }
}
