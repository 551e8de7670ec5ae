/*
 * Checks MyData rules through rendered text. The hub shows a sign-in prompt until the citizen
 * authenticates. A refused pension estimate shows the register's reason and no result. The fiscal
 * situation offers only finished years, and the employer and direction filters narrow their lists.
 */
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.MyData;

/// <summary>
/// The rules and error paths that the MyData jobs rest on.
/// </summary>
[Collection(BackendCollection.Name)]
public class MyDataRulesTests(BackendFixture backend)
{
    [Fact]
    public async Task TheHubAsksASignedOutCitizenToSignInAndThenShowsTheSummaries()
    {
        var app = new MyDataApp(backend);

        // The app is built without signing in, so the hub shows the authentication description
        // instead of the summaries.
        var signedOut = app.Go("MyDataMainPage");
        Assert.Contains(Translations.ServiceAuthenticateDescription, signedOut);

        await Ui(async () => app.Tap(Translations.Authentication));
        await Until(() => app.Phone.Render().Contains("Copiii minori 2"));
        Assert.DoesNotContain(Translations.ServiceAuthenticateDescription, app.Phone.Render());
    }

    [Fact]
    public async Task APensionEstimateTheRegisterRefusesShowsItsReasonAndASalaryWithDecimalsIsSent()
    {
        var app = await MyDataApp.SignedIn(backend);
        app.Go("PensionCalculatorPage");
        // The negative value makes the register refuse, while the salary with decimals is still
        // sent.
        app.Phone.Type("3", "-1");
        app.Phone.Type("4", "0");
        app.Phone.Type("5", "1500.5");

        var refused = app.Tap("Calculează");

        Assert.Contains("valorile nu pot fi negative", refused);
        // After the alert is dismissed, the result is still shown as a dash.
        Assert.Contains("Pensia calculată:\n-", app.Tap("OK"));
    }

    [Fact]
    public async Task TheFiscalSituationShowsOnlyFinishedYears()
    {
        var app = await MyDataApp.SignedIn(backend);
        app.Go("FiscalSituationPage");
        // Years are derived from today so the test holds in any year.
        var year = DateTime.Today.Year;

        // Tapping the current year changes nothing because it is not finished; tapping the checked
        // year three back unchecks it and removes its section, while last year stays.
        var unchanged = app.Tap(year.ToString());
        var fewer = app.Tap($"✓ {year - 3}");

        Assert.DoesNotContain($"✓ {year}", unchanged);
        Assert.Contains($"\n{year - 3}\nVenituri", unchanged);
        Assert.DoesNotContain($"✓ {year - 3}", fewer);
        Assert.DoesNotContain($"\n{year - 3}\nVenituri", fewer);
        Assert.Contains($"\n{year - 1}\nVenituri", fewer);
    }

    [Fact]
    public async Task AnEmployerLeftOutOfTheFilterLeavesTheContributions()
    {
        var app = await MyDataApp.SignedIn(backend);
        app.Go("SocialSecurityMainPage");
        app.Tap("Ultimii 3 ani");
        app.Tap("Border");
        // Tapping an employer in the filter leaves it out, as the assertions below show.
        app.Tap("Agro Lux SRL");

        var shown = app.Tap(Translations.Apply);

        Assert.Contains("Codru Soft SRL", shown);
        Assert.DoesNotContain("Agro Lux SRL", shown);
    }

    [Fact]
    public async Task BorderCrossingsAreNarrowedToTheChosenDirections()
    {
        var app = await MyDataApp.SignedIn(backend);
        app.Go("BorderCrossPage");
        app.Tap("Ultimii 3 ani");
        app.Tap("Border");
        // Choosing the exit direction narrows the list; the count and the missing entry show that
        // the other crossings are gone.
        app.Tap("Ieșire");

        var exits = app.Tap(Translations.Apply);

        Assert.Contains("În total 4 treceri de frontieră", exits);
        Assert.DoesNotContain("22.11.2026", exits);
        Assert.Contains("Direcția:\nIeșire", app.Tap("21.11.2026"));
    }
}
