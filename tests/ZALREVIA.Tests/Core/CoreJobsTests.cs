/*
 * Exercises the whole app on the phone host. Each test builds a CoreApp and starts it, often
 * signed in, restarted and unlocked with EnterPin. It then drives the app by taps, navigation,
 * scans, links, sleep and resume, checking the Shell location, the rendered screen, and what the
 * phone stored or opened. Dispose gives back the culture captured at the first start, since xUnit
 * creates and disposes a new instance for each test.
 */
using System.Reflection;
using ZALREVIA.Phone;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Tests.Infrastructure;
using Xunit;

namespace ZALREVIA.Tests.Core;

/// <summary>
/// One test a job of the app's core, through the app as MauiProgram joins it on the phone
/// stand-in.
/// </summary>
[Collection(BackendCollection.Name)]
public class CoreJobsTests(BackendFixture backend) : IDisposable
{
    public void Dispose() => CoreApp.RestoreCulture();

    [Fact]
    public async Task Job1_TheStartLeadsToOnboardingThenThePinPageWhenSignedInWithAPinElseTheDashboard()
    {
        var app = new CoreApp(backend);
        app.Start();
        // A first start with nothing stored shows onboarding.
        Assert.Equal("//OnboardingPage", app.Location);

        await app.StartSignedIn();
        Assert.Equal("//PinPage", app.Location);

        app = new CoreApp(backend);
        // A new CoreApp gets a new storage folder, so this start shares nothing with the one
        // above. Signed in without a PIN, the restart leads to the dashboard and no access token
        // is found in storage.
        await app.StartSignedIn(withPin: false);
        Assert.Equal("//DashboardPage", app.Location);
        Assert.Null(await SecureStorage.GetAsync("access_token"));
    }

    [Fact]
    public void Job2_OnboardingEndsWithAcceptedTermsThatAreKeptAcrossARestart()
    {
        var app = new CoreApp(backend);
        app.Start();
        // Three taps on the element labelled 1 step through onboarding to the terms page; the
        // string only counts the taps.
        foreach (var _ in "123")
            app.Phone.Tap("1");
        Assert.Equal("//OnboardingPage/TermsAndConditionsContentPage", app.Location);

        app.Phone.Tap("1");
        Assert.Equal("//DashboardPage", app.Location);

        app.Phone.Quit();
        // Starting again on the same Folder is a restart, so the accepted terms are read back and
        // onboarding is skipped.
        app.Start();
        Assert.Equal("//DashboardPage", app.Location);
    }

    [Fact]
    public async Task Job3_MobiSignSignsInAndAPinIsSet()
    {
        var app = new CoreApp(backend);
        PhoneEssentials.Install(app.Folder);
        // The terms are marked accepted before Start so that the app goes past onboarding.
        Preferences.Set("general.termsAndConditionsAccepted", true);
        app.Start();

        app.Phone.Go("MobiSignAuthenticationPage");
        app.Phone.Tap("1");
        Assert.Equal("//RegisterPinPage", app.Location);
        Assert.NotNull(await SecureStorage.GetAsync("access_token"));

        // The PIN is entered twice, to set it and then to confirm it, after which its hash is
        // stored.
        app.EnterPin();
        app.EnterPin();
        Assert.NotNull(await SecureStorage.GetAsync("pinHash"));
        Assert.DoesNotContain("RegisterPinPage", app.Location);
    }

    [Fact]
    public async Task Job4_AScannedQrGoesToItsHandler()
    {
        var app = new CoreApp(backend);
        await app.StartSignedIn();
        app.EnterPin();

        Assert.Contains("(camera: scan TEXT)", app.Phone.Go("//QrHandlerPage"));
        Assert.Equal("//QrHandlerPage/QrScannerPageAndroid", app.Location);
        // Each scan is routed by its content: an external link is opened, a verification code
        // pushes its details page, a payment code opens the invoice, and unknown text gets the
        // not-found message.
        app.Phone.Scan("https://evosign.gov.md/qr/auth?client=web");
        Assert.Contains("[open] https://evosign.gov.md/qr/auth?client=web", PhoneEssentials.Opened);

        app.Phone.Scan("https://mpower.example/verify?code=W8X2Y6Z0A4B8C2D6");
        Assert.Equal("//QrHandlerPage/QrScannerPageAndroid/EPowerDetailsPage", app.Location);
        // Back leaves the details page before the next scan.
        app.Phone.Back();

        Assert.Contains("2026000105", app.Phone.Scan("https://mpay.gov.md/qr/pay?code=1:1:1:2026000105AB"));
        Assert.EndsWith("/InvoiceDetailsPage", app.Location);

        app.Phone.Go("//QrHandlerPage");
        Assert.Contains($"{Translations.TheCode} hello {Translations.CodeNotFound}", app.Phone.Scan("hello"));
    }

    [Fact]
    public async Task Job5_ALinkIsOpenedByItsHandlerAfterThePinAndNotBefore()
    {
        var app = new CoreApp(backend);
        await app.StartSignedIn(link: "zalrevia://invoices/2026000105");
        // A link given at start waits behind the PIN page and opens only once the PIN is entered.
        Assert.Equal("//PinPage", app.Location);

        app.EnterPin();
        Assert.Equal("//DashboardPage/InvoiceDetailsPage", app.Location);
        app.Phone.Tap("1");
        Assert.Equal("//DashboardPage", app.Location);

        app.Phone.Go("//PaymentsMainPage");
        // A sleep followed at once by a resume stays under the idle limit, so a link arriving then
        // opens immediately over the current tab.
        app.Phone.Sleep();
        app.Phone.Resume();
        app.Phone.Link("zalrevia://invoices/2026000104");
        Assert.Equal("//PaymentsMainPage/InvoiceDetailsPage", app.Location);
    }

    [Fact]
    public async Task Job6_BackAfterTheIdleLimitThePinIsAskedFor()
    {
        var app = new CoreApp(backend);
        await app.StartSignedIn();
        app.EnterPin();
        Assert.Equal("//DashboardPage", app.Location);

        app.Phone.Sleep();
        // Moving the last active time four minutes back between Sleep and Resume puts the app past
        // its idle limit without any real wait.
        CoreApp.SetIdleSince(DateTime.UtcNow.AddMinutes(-4));
        app.Phone.Resume();
        Assert.Equal("//PinPage", app.Location);
    }

    [Fact]
    public void Job7_TheThemeSettingIsAppliedAtStart()
    {
        var app = new CoreApp(backend);
        PhoneEssentials.Install(app.Folder);
        // The preference is set in this app's storage before Start, so the first run applies it.
        Preferences.Set("theme_preference", "Dark");

        Assert.Contains("(dark theme)", app.Start());
        Assert.Equal(AppTheme.Dark, app.Phone.App.UserAppTheme);
    }

    [Fact]
    public async Task Job8_TheFiveTabsAndEveryRouteOfThePartsOpenTheirPages()
    {
        var app = new CoreApp(backend);
        await app.StartSignedIn();
        app.EnterPin();
        // The crash count is a baseline: only crashes recorded after it count against a tab or a
        // route.
        var crashes = PhoneDispatcher.Crashes.Count;

        foreach (var tab in app.Shell.CurrentItem.Items.ToList())
        {
            app.Phone.Go("//" + tab.CurrentItem.Route);
            Assert.Same(tab, app.Shell.CurrentItem.CurrentItem);
            Assert.NotNull(((IShellContentController)tab.CurrentItem).Page);
        }
        Assert.Equal(5, app.Shell.CurrentItem.Items.Count);

        // Every registered route is read through Routing's non-public GetRouteKeys, so a newly
        // registered route is covered without being listed here.
        var routes = (IEnumerable<string>)typeof(Routing).GetMethod("GetRouteKeys", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, null);
        var failed = new List<string>();
        // Opened only with their callers' data (their parts' tests open them so); the time picker
        // dialog has no caller, and reads its Window before Shell has set it.
        var callersOnly = new[] { "QrScannerPageAndroid", "EditDraftPage", "PaymentProcessMainPage", "HistoryTimePickerDialog" };
        foreach (var route in routes.Except(callersOnly).ToList())
        {
            try
            {
                // Each route is pushed from the dashboard, so a failing route does not change
                // where the next one starts.
                app.Phone.Go("//DashboardPage");
                app.Phone.Go(route);
                // A route fails if the location does not end with it or the dispatcher recorded a
                // new crash. The baseline moves after each route so a crash is blamed on one route
                // only, and all failures are gathered into a single assertion message.
                if (!app.Location.EndsWith("/" + route) || PhoneDispatcher.Crashes.Count > crashes)
                    failed.Add($"{route}: {app.Location} {PhoneDispatcher.Crashes.Skip(crashes).FirstOrDefault()?.Message}");
            }
            catch (Exception e)
            {
                failed.Add($"{route}: {e}");
            }
            crashes = PhoneDispatcher.Crashes.Count;
        }
        Assert.True(failed.Count == 0, string.Join("\n", failed));
    }
}
