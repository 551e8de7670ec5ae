using Microsoft.Maui.Storage;
using ZALREVIA.Phone;
using ZALREVIA.Shared;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Interfaces.Services;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Pages;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Views.Popups;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.Shared;

/// <summary>
/// One test a job of the Shared part, through its own view models and services.
/// </summary>
[Collection(BackendCollection.Name)]
public class SharedJobsTests(BackendFixture backend)
{
    const string Pin = "135790";

    static async Task SignIn(SharedApp app) => Assert.True((await app.Get<IAuthenticationService>().Authenticate()).Item1);

    [Fact]
    public async Task Job1_ThePinUnlocksTheAppAndAWrongPinIsRefused()
    {
        var app = new SharedApp(backend);
        await SecureStorage.SetAsync("pinHash", app.Get<IPinService>().HashPin(Pin));
        var vm = app.Get<PinViewModel>();

        await Ui(async () =>
        {
            await vm.CheckExistingPin();
            Assert.False(vm.PinValidator("975310"));
            Assert.Equal(Translations.WrongPin, vm.ValidationError);
            Assert.True(vm.PinValidator(Pin));
            await vm.PinEnteredCommand.ExecuteAsync(Pin);
        });

        Assert.Equal("//DashboardPage", app.Location);

        Preferences.Set("general.biometricAuthAvailable", true);
        var again = app.Get<PinViewModel>();
        await Ui(async () =>
        {
            await app.Shell.GoToAsync("//PinPage");
            await again.CheckBiometrics();
            await again.CheckExistingPin();
        });

        Assert.True(again.BiometricsAvailable);
        Assert.Equal("//DashboardPage", app.Location);
    }

    [Fact]
    public async Task Job2_APinIsCreatedAfterSigningInAndAMismatchedRepeatIsRefused()
    {
        var app = new SharedApp(backend);
        await SignIn(app);
        var vm = app.Get<RegisterPinViewModel>();

        await Ui(async () =>
        {
            vm.OnAppearing();
            Assert.True(vm.PinValidator(Pin));
            await vm.PinEnteredCommand.ExecuteAsync(Pin);
            Assert.False(vm.PinValidator("135791"));
            Assert.Equal(Translations.PinsDontMatch, vm.ValidationError);
            Assert.Equal(Translations.SetPinMeesage, vm.LabelText);
            foreach (var _ in "12")
            {
                Assert.True(vm.PinValidator(Pin));
                await vm.PinEnteredCommand.ExecuteAsync(Pin);
            }
        });

        Assert.Equal(app.Get<IPinService>().HashPin(Pin), await SecureStorage.GetAsync("pinHash"));
        Assert.Equal(await app.Get<IPinService>().CanUseBiometricsAsync() ? "//ActivateBiometricsPage" : "//DashboardPage", app.Location);
    }

    [Fact]
    public async Task Job3_BiometricUnlockIsTurnedOnAfterANewPin()
    {
        var app = new SharedApp(backend);
        var register = app.Get<RegisterPinViewModel>();

        await Ui(async () =>
        {
            register.ApplyQueryAttributes(new Dictionary<string, object> { ["OnSuccessRedirectTo"] = "//PinPage" });
            foreach (var _ in "12")
                await register.PinEnteredCommand.ExecuteAsync(Pin);
            Assert.Equal("//ActivateBiometricsPage", app.Location);
            var vm = app.Get<ActivateBiometricsViewModel>();
            await vm.OnAppearing();
            Assert.False(vm.IsFaceIdAvailable);
            await vm.ActivateCommand.ExecuteAsync(null);
        });

        Assert.True(Preferences.Get("general.biometricAuthAvailable", false));
        Assert.Equal("//PinPage", app.Location);
    }

    [Fact]
    public async Task Job4_ThePinIsChangedAfterTheCurrentOneAndAMatchingRepeat()
    {
        var app = new SharedApp(backend);
        var pins = app.Get<IPinService>();
        await SecureStorage.SetAsync("pinHash", pins.HashPin(Pin));
        var vm = app.Get<UpdatePinViewModel>();
        Route("UpdatePinPage", () => new ContentPage { BindingContext = vm });

        await Ui(async () =>
        {
            await app.Shell.GoToAsync("//DashboardPage/UpdatePinPage");
            Assert.False(await vm.PinValidator("246801"));
            Assert.Equal(Translations.WrongPin, vm.ValidationError);
            foreach (var pin in new[] { Pin, "246801" })
            {
                Assert.True(await vm.PinValidator(pin));
                await vm.PinEnteredCommand.ExecuteAsync(pin);
            }
            Assert.False(await vm.PinValidator("246802"));
            Assert.Equal(Translations.EnterNewPin, vm.LabelText);
            foreach (var pin in new[] { "246801", "246801" })
            {
                Assert.True(await vm.PinValidator(pin));
                await vm.PinEnteredCommand.ExecuteAsync(pin);
            }
        });

        Assert.Equal(pins.HashPin("246801"), await SecureStorage.GetAsync("pinHash"));
        Assert.Equal("//DashboardPage", app.Location);
    }

    [Fact]
    public async Task Job5_TheDashboardShowsTheCompensationTileForACompanyAndOpensIt()
    {
        var app = new SharedApp(backend);
        await SignIn(app);
        DashboardViewModel vm = null;

        await Ui(async () =>
        {
            vm = app.Get<DashboardViewModel>();
            await Until(() => vm.DashboardItems.Any(i => i.NameTranslation == Translations.CompensationModuleTitle));
            vm.DashboardItems.Single(i => i.NameTranslation == Translations.CompensationModuleTitle).GoToCommand.Execute(null);
            await Until(() => app.Location.EndsWith("/CompensationMainPage"));
        });
    }

    [Fact]
    public async Task Job6_TheRunningBannerIsShownAndOpensItsLink()
    {
        var app = new SharedApp(backend);
        DashboardViewModel vm = null;

        await Ui(async () =>
        {
            vm = app.Get<DashboardViewModel>();
            await Until(() => vm.IsBannerVisible);
            await vm.BannerClickedCommand.ExecuteAsync(null);
        });

        Assert.Equal("Achită impozitele și amenzile direct din aplicație.", vm.Banner.DescriptionTranslated);
        Assert.Contains(PhoneEssentials.Opened, line => line.Contains("https://portal.example/plati"));
    }

    [Fact]
    public async Task Job7_TheVoteButtonsOpenTheirServices()
    {
        var app = new SharedApp(backend);
        Route("DashboardServiceDetailsPage", () => app.Get<DashboardServiceDetailsPage>());
        var vm = app.Get<DashboardViewModel>();
        DashboardServiceDetailsViewModel Details() => app.Shell.CurrentPage.BindingContext as DashboardServiceDetailsViewModel;

        await Ui(async () =>
        {
            await app.Shell.GoToAsync("//DashboardPage");
            await vm.RegisterVoteClickedCommand.ExecuteAsync(null);
            await Until(() => Details()?.Model.Code == "005000144");
            await app.Shell.GoToAsync("..");
            await vm.CorrespondenceVoteClickedCommand.ExecuteAsync(null);
            await Until(() => Details()?.Model.Code == "005000157");
        });

        Assert.True(Details().EService);
    }

    [Fact]
    public async Task Job8_FeedbackIsSentFromTheDashboard()
    {
        var app = new SharedApp(backend);
        await SignIn(app);
        var vm = app.Get<DashboardViewModel>();
        await Ui(() => vm.GiveFeedbackClickedCommand.ExecuteAsync(null));

        var sent = await new ReportProblemAPIService().SendProblem(new ReportProblemSendModel
        {
            TypeOfProblem = 2,
            Subject = "Butonul de plată nu răspunde",
            AttachmentFiles = new() { new() { FileName = "ecran.png", Base64Content = "iVBORw0KGgo=" } }
        });

        Assert.EndsWith("/ReportProblemPage", app.Location);
        Assert.True(sent.data);
    }

    [Fact]
    public async Task Job9_AServiceShowsItsDetailsAndIsRequestedOnline()
    {
        var app = new SharedApp(backend);
        var vm = app.Get<DashboardServiceDetailsViewModel>();

        await Ui(async () =>
        {
            vm.ApplyQueryAttributes(new Dictionary<string, object> { ["code"] = "005000021", ["eService"] = false });
            await Until(() => vm.Model.Code == "005000021" && !vm.IsRequestOngoing);
            Assert.True(vm.RequestOnline);
            await vm.RequestOnlineServiceCommand.ExecuteAsync(null);
        });

        Assert.Equal(vm.Model.Steps.Select(s => s.Order).Order(), vm.Model.Steps.Select(s => s.Order));
        Assert.Contains(PhoneEssentials.Opened, line => line.Contains(vm.Model.Steps[0].ChannelUrl));
    }

#if !DEBUG
    [Fact]
    public async Task Job10_ARequiredUpdateOpensTheStoreUntilRefused()
    {
        var app = new SharedApp(backend);
        Preferences.Set("min_version", 2);
        var vm = app.Get<DashboardViewModel>();

        await Ui(async () =>
        {
            vm.CheckApplicationVersion();
            await Until(() => app.Popup<SimpleConfirmationPopup>()?.Description == Translations.UpdateAppDescription);
            app.Popup<SimpleConfirmationPopup>().Close(true);
            await Until(() => PhoneEssentials.Opened.Any(line => line.Contains("play.google.com")));
            await Until(() => app.Popup<SimpleConfirmationPopup>() != null);
            app.Popup<SimpleConfirmationPopup>().Close(false);
        });

        Assert.True(ZALREVIA.Shared.Utility.StaticFieldUse.ForceUpdatePopupShowed);
        Assert.True(PhoneEssentials.Closed);
    }
#endif

    [Fact]
    public async Task Job11_AnExpiredTokenIsRefreshedThenTheSignInPopupSignsInAgain()
    {
        var app = new SharedApp(backend);
        await SignIn(app);
        await SecureStorage.SetAsync("access_token", "expired");
        var contacts = await new ContactsAPIService().GetMyContacts();
        Assert.NotNull(contacts.data);
        Assert.NotEqual("expired", await SecureStorage.GetAsync("access_token"));

        await SecureStorage.SetAsync("access_token", "expired");
        await SecureStorage.SetAsync("refresh_token", "revoked");
        Task<RequestResult<List<MyContact>>> again = null;
        await Ui(async () =>
        {
            again = new ContactsAPIService().GetMyContacts();
            await Until(() => app.Popup<SimpleConfirmationPopup>() != null);
            app.Popup<SimpleConfirmationPopup>().Close(true);
        });

        Assert.NotNull((await again).data);
        Assert.False(AuthenticationManager.isShowedPopup);
    }
}
