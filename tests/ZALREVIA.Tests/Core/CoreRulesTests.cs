/*
 * Checks when a link waits or opens, when the PIN is asked for again, and what a sign-in that
 * fails on the network leaves behind. Idle time is moved with CoreApp.SetIdleSince between Sleep
 * and Resume instead of waiting. Four minutes back counts as past the limit; an immediate resume
 * does not.
 */
using ZALREVIA.Shared.Networking;
using ZALREVIA.Tests.Infrastructure;
using Xunit;

namespace ZALREVIA.Tests.Core;

/// <summary>
/// The rules that the core's jobs rest on: when a link waits, when the PIN is asked for again,
/// and a failed sign-in.
/// </summary>
[Collection(BackendCollection.Name)]
public class CoreRulesTests(BackendFixture backend) : IDisposable
{
    public void Dispose() => CoreApp.RestoreCulture();

    const string Invoice = "zalrevia://invoices/2026000105";

    [Fact]
    public async Task ALinkWaitsWithoutAPinAndWhileLockedIsOpenedOnceAndAnUnknownOneLeadsToTheDashboard()
    {
        var app = new CoreApp(backend);
        // Signed in without a PIN, an arriving link is not opened and the app stays on the
        // dashboard.
        await app.StartSignedIn(withPin: false);
        CoreApp.SetIdleSince(DateTime.UtcNow);
        app.Phone.Link(Invoice);
        Assert.Equal("//DashboardPage", app.Location);

        app = new CoreApp(backend);
        // A link given at start that no handler opens leads to the dashboard once the PIN is
        // entered.
        await app.StartSignedIn(link: "msc://auth?id=3f2504e0-4f89-11d3-9a0c-0305e82c3301");
        app.EnterPin();
        Assert.Equal("//DashboardPage", app.Location);

        app.Phone.Sleep();
        app.Phone.Resume();
        app.Phone.Link(Invoice);
        Assert.Equal("//DashboardPage/InvoiceDetailsPage", app.Location);

        app.Phone.Go("//DashboardPage");
        app.Phone.Sleep();
        CoreApp.SetIdleSince(DateTime.UtcNow.AddMinutes(-4));
        app.Phone.Resume();
        app.EnterPin();
        Assert.Equal("//DashboardPage", app.Location);

        app.Phone.Sleep();
        CoreApp.SetIdleSince(DateTime.UtcNow.AddMinutes(-4));
        // A link that arrives while asleep past the idle limit waits behind the PIN page and opens
        // after it. The PIN entry just before, with no link waiting, went to the dashboard,
        // showing the earlier link was not opened again.
        app.Phone.Link(Invoice);
        app.Phone.Resume();
        Assert.Equal("//PinPage", app.Location);
        app.EnterPin();
        Assert.Equal("//DashboardPage/InvoiceDetailsPage", app.Location);
    }

    [Fact]
    public async Task ThePinIsAskedForAgainOnlyAfterTheIdleLimitAndOnlyWhenSignedIn()
    {
        var app = new CoreApp(backend);
        await app.StartSignedIn();
        app.EnterPin();
        app.Phone.Sleep();
        app.Phone.Resume();
        Assert.Equal("//DashboardPage", app.Location);

        app = new CoreApp(backend);
        PhoneEssentialsTerms(app);
        app.Start();
        app.Phone.Sleep();
        // Without a sign-in, even idle time past the limit resumes on the dashboard rather than
        // the PIN page.
        CoreApp.SetIdleSince(DateTime.UtcNow.AddMinutes(-4));
        app.Phone.Resume();
        Assert.Equal("//DashboardPage", app.Location);
    }

    [Fact]
    public async Task AFailedMobiSignSignInKeepsThePageOpen()
    {
        var app = new CoreApp(backend);
        PhoneEssentialsTerms(app);
        app.Start();
        app.Phone.Go("MobiSignAuthenticationPage");
        // The base path is pointed at a path the backend does not serve only after the page is
        // open, so only the sign-in call meets it.
        NetworkConstants.BasePath = backend.BaseUrl + "/nowhere";

        // The tap must finish with no loading indicator left on screen.
        Assert.DoesNotContain("(loading)", app.Phone.Tap("1"));
        Assert.Equal("//DashboardPage/MobiSignAuthenticationPage", app.Location);
        Assert.Null(await SecureStorage.GetAsync("access_token"));
    }

    static void PhoneEssentialsTerms(CoreApp app)
    {
        // Storage is installed for the app's folder before the preference is set, in the same
        // order StartSignedIn uses.
        ZALREVIA.Phone.PhoneEssentials.Install(app.Folder);
        Preferences.Set("general.termsAndConditionsAccepted", true);
    }
}
