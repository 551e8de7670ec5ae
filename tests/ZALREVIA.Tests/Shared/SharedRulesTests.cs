/*
 * Tests the rules behind the shared jobs: the company data a sign-in stores, a failed sign-in
 * leaving the user signed out, the sign-in popup on each 401, PIN strength rules and the
 * calendar's enabled days and taps. Each test builds its own app with fresh storage.
 */
using Microsoft.Maui.Storage;
using ZALREVIA.Shared;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Views.CustomCalendar;
using ZALREVIA.Shared.Views.Popups;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.Shared;

/// <summary>
/// The rules and error paths that the Shared jobs rest on.
/// </summary>
[Collection(BackendCollection.Name)]
public class SharedRulesTests(BackendFixture backend)
{
    [Fact]
    public async Task ASignInStoresTheCompaniesAsTheDashboardReadsThemAndACancelledOneStoresNothing()
    {
        var app = new SharedApp(backend);
        var auth = app.Get<IAuthenticationService>();
        Assert.True((await auth.Authenticate()).Item1);
        // Companies are stored as one string, entries separated by commas, each a name and a
        // number joined by "+".
        Assert.Equal("Agro Lux SRL+1003600012344,Tehno Service SRL+1012600034562", await SecureStorage.GetAsync("company_data"));
        Assert.True(Preferences.Get("has_company", false));

        app = new SharedApp(backend);
        // Set after building the app, because starting the app points BasePath at the backend
        // again; this path makes the sign-in request fail.
        NetworkConstants.BasePath = backend.BaseUrl + "/nowhere";
        var (signedIn, message) = await app.Get<IAuthenticationService>().Authenticate();

        Assert.False(signedIn);
        Assert.False(string.IsNullOrEmpty(message));
        Assert.False(await app.Get<IAuthenticationService>().IsAuthenticated());
    }

    [Fact]
    public async Task AVisitorIsAskedToSignInOnA401AndAskedAgainAfterDeclining()
    {
        var app = new SharedApp(backend);

        // Loops twice, once per character of "12", to show the popup comes back after being
        // declined.
        foreach (var _ in "12")
        {
            Task<RequestResult<List<ZALREVIA.Shared.Models.API.Profile.MyContact>>> contacts = null;
            await Ui(async () =>
            {
                contacts = new ContactsAPIService().GetMyContacts();
                await Until(() => app.Popup<SimpleConfirmationPopup>()?.Description == Translations.ServiceAuthenticateDescription);
                // Closing with false declines, so the request ends without data.
                app.Popup<SimpleConfirmationPopup>().Close(false);
            });
            Assert.Null((await contacts).data);
        }
        Assert.False(await app.Get<IAuthenticationService>().IsAuthenticated());
    }

    [Fact]
    public async Task AWeakPinIsRefusedWithItsRule()
    {
        var vm = new SharedApp(backend).Get<RegisterPinViewModel>();

        await Ui(async () =>
        {
            // Each weak PIN is paired with the message of the rule it breaks.
            foreach (var (pin, rule) in new[] { ("111123", Translations.PinShouldNotContainRepetitions), ("123456", Translations.PinShouldNotContainConsecutiveDigits), ("121256", Translations.PinShouldNotContainRepeatingGroups) })
            {
                Assert.False(vm.PinValidator(pin));
                Assert.Equal(rule, vm.ValidationError);
            }
        });
    }

    [Fact]
    public async Task TheCalendarOffersOnlyActiveDaysAndHandsOnTheTappedOne()
    {
        // The app is built only for its side effects; the instance is not kept.
        new SharedApp(backend);
        await Ui(async () =>
        {
            var tapped = default(DateTime);
            var calendar = new Calendar
            {
                ShownDate = new DateTime(2030, 3, 1),
                ActiveDates = new List<int> { 1, 2, 3, 4, 5 },
                AdditionalActiveDates = new List<DateTime> { new(2030, 3, 2) },
                DisabledDates = new List<DateTime> { new(2030, 3, 4) },
                DayTappedCommand = new Command<DateTime>(date => tapped = date)
            };
            // The month view also shows days of the neighbouring months, so only March is kept,
            // keyed by day number.
            var days = calendar.FindByName<MonthDaysView>("monthDaysView").DayViews.Where(d => d.Date.Month == 3).ToDictionary(d => d.Date.Day);

            // 2030-03-02 is a Saturday and 03-03 a Sunday, outside 1 to 5 if those are read as
            // DayOfWeek values; the 2nd is still enabled through AdditionalActiveDates, the 4th, a
            // Monday, is turned off by DisabledDates, and the 5th, a Tuesday, stays enabled.
            Assert.Equal(new[] { true, false, false, true }, new[] { 2, 3, 4, 5 }.Select(day => days[day].IsEnabled));
            ((IButtonController)days[5]).SendClicked();
            Assert.Equal(new DateTime(2030, 3, 5), tapped);
            // The tapped day also becomes the only selected date.
            Assert.Equal(new[] { tapped }, calendar.SelectedDates);
        });
    }
}
