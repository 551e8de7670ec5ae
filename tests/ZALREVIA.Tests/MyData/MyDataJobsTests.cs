using Microsoft.Extensions.DependencyInjection;
using ZALREVIA.MyData.Src.ApiServices;
using ZALREVIA.MyData.Src.Views.SocialSecurity;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.MyData;

/// <summary>
/// One test a job of the MyData part, through its pages on the phone stand-in, as the citizen
/// taps them.
/// </summary>
[Collection(BackendCollection.Name)]
public class MyDataJobsTests(BackendFixture backend)
{
    [Fact]
    public async Task Job1_TheDashboardTileOpensTheHubWithASummaryOfEachArea()
    {
        var app = await MyDataApp.SignedIn(backend);
        foreach (var loader in app.Get<IEnumerable<IDashboardItemsLoader>>())
            loader.AddDashboardItems();
        var tile = app.Get<IDashboardItemsContainer>().DashboardItems.Single(i => i.NameTranslation == Translations.MyData);

        await Ui(async () => tile.GoToCommand.Execute(null));
        await Until(() => app.Phone.Render().Contains("Copiii minori 2"));
        var hub = app.Phone.Render();

        Assert.Contains("MyDataMainPage", hub);
        foreach (var summary in new[] { "Bunuri imobile 2", "Transportul 2", "Bunuri gajate 1", "Acte permisive 2", "Dosare de executare 2", "Copiii minori 2" })
            Assert.Contains(summary, hub);
        Assert.Contains("VehiclesPage", app.Tap("Transportul"));
    }

    [Fact]
    public async Task Job2_SocialSecurityContributionsPerEmployerForAPeriodAndOneRecord()
    {
        var app = await MyDataApp.SignedIn(backend);
        app.Go("SocialSecurityMainPage");
        app.Tap("Border");
        app.Phone.Pick("date", "2025-01-01");
        var vm = app.Top<SocialSecurityMainViewModel>();
        await Ui(async () => vm.To = new DateTime(2025, 12, 31));

        var screen = app.Tap(Translations.Apply);

        Assert.Contains("Total contribuții: 44,160.00 MDL", screen);
        Assert.Contains("Agro Lux SRL\n  26,496.00 MDL", screen);
        Assert.Contains("Codru Soft SRL\n  17,664.00 MDL", screen);
        var record = app.Tap("09.2025");
        Assert.Contains("SocialSecurityDetailsPage", record);
        Assert.Contains("4,416.00 MDL", record);
        Assert.Contains("2025", record);
    }

    [Fact]
    public async Task Job3_ThePensionIsEstimatedAndANonNumericSalaryIsRefused()
    {
        var app = await MyDataApp.SignedIn(backend);
        app.Go("PensionCalculatorPage");
        app.Phone.Type("3", "10");
        app.Phone.Type("4", "20");
        app.Phone.Type("5", "abc");
        Assert.False(((dynamic)app.Shell.CurrentPage.BindingContext).ButtonClickable);

        app.Phone.Type("5", "15000");
        var screen = app.Tap("Calculează");

        Assert.Contains("Data pensionării:\n12.04.2041", screen);
        Assert.DoesNotContain("Pensia calculată:\n-", screen);
    }

    [Fact]
    public async Task Job4_TheFiscalSituationOfThreeYearsAndPayingTheTaxDebts()
    {
        var app = await MyDataApp.SignedIn(backend);
        var situation = app.Go("FiscalSituationPage");
        Assert.Contains("Total de plată: 9,991.20 MDL", situation);

        Assert.Contains("9,991.20 MDL", app.Tap("Achită datoriile"));
        app.Tap("Achită acum");
        app.Tap("•• 11");
        await Until(() => app.Phone.Render().Contains("Achitat:\n9,991.20 MDL"));

        var years = (await new FiscalSituationService().GetConsolidateList(new() { "2025", "2024" })).data;
        Assert.Equal(0, years.firstYear.Debts + years.secondYear.Debts);
        Assert.Contains("Total de plată: 0.00 MDL", app.Go("//DashboardPage/FiscalSituationPage"));
    }

    [Theory]
    [InlineData("ImmovablePropertyPage", "Alba Iulia", "Documente de proveniență", "Contract de vânzare-cumpărare")]
    public async Task Job5_TheRealEstateIOwnAndOneProperty(string list, string item, string panel, string shown) =>
        Assert.Contains(shown, await Open(list, item, panel));

    [Fact]
    public async Task Job6_TheVehiclesRegisteredToMeAndOneWithItsRegistrationInsuranceAndInspection()
    {
        var app = await MyDataApp.SignedIn(backend);
        app.Go("VehiclesPage");
        app.Tap("Skoda Octavia");
        app.Tap("Certificatul de înmatriculare");
        var vehicle = app.Tap("Polița de asigurare RCA");

        Assert.Contains("AA 1234567", vehicle);
        Assert.Contains("Moldasig SA", vehicle);
        Assert.Contains("Inspecția tehnică\nStatut:\nValabil", vehicle);
    }

    [Fact]
    public async Task Job7_BorderCrossingsForAPeriodAndOne()
    {
        var app = await MyDataApp.SignedIn(backend);
        app.Go("BorderCrossPage");
        app.Tap("Border");
        app.Phone.Pick("date", "2025-01-01");
        app.Phone.Pick("10", "2025-12-31");

        var crossings = app.Tap(Translations.Apply);

        Assert.Contains("În total 2 treceri de frontieră", crossings);
        Assert.Contains("Aeroportul Internațional Chișinău", app.Tap("09.05.2025"));
    }

    [Fact]
    public async Task Job8_PledgesOnMyGoodsAndOne() =>
        Assert.Contains("office@maib.example.md", await Open("PledgesPage", "GAJ-2022-004517", "Creditor"));

    [Fact]
    public async Task Job9_PermitsAndLicencesAndOne() =>
        Assert.Contains("ASV-2023-1187", await Open("PermitsPage", "Autorizație sanitar-veterinară"));

    [Fact]
    public async Task Job10_DossiersAndOne() =>
        Assert.Contains("SIEJ-771204", await Open("DossiersPage", "Încasarea datoriei", "Informații suplimentare"));

    [Fact]
    public async Task Job11_CompaniesLinkedToMeAndOne() =>
        Assert.Contains("Cultivarea cerealelor, Depozitarea produselor agricole", await Open("BussinessPage", "Agro Lux SRL"));

    [Fact]
    public async Task Job12_MyMinorChildrenAndOneChild() =>
        Assert.Contains("Dr. Tatiana Lungu", await Open("ChildrensPage", "Maria Popescu", "Medicul de familie"));

    [Fact]
    public async Task Job13_FinesForAPeriodAndOne()
    {
        var app = await MyDataApp.SignedIn(backend);
        app.Go("ContraventionsPage");
        app.Tap("Border");
        app.Phone.Pick("date", "2024-01-01");
        app.Phone.Pick("6", "2024-12-31");

        var fines = app.Tap(Translations.Apply);

        Assert.Contains("În total 1", fines);
        var fine = app.Tap("Depășirea vitezei");
        Assert.Contains("Statut:\nAchitată", fine);
        Assert.Contains("Suma de plată\n0.00 MDL", fine);
    }

    [Fact]
    public async Task Job14_StateInspectionsOfMyCompanyPerformedAndPlannedPerYearAndOne()
    {
        var app = await MyDataApp.SignedIn(backend);
        app.Go("ControlsPage");

        var controls = app.Phone.Pick("Anul", "2024");

        Assert.Contains("Controale efectuate\n[5] Agenția Națională pentru Siguranța Alimentelor 16.04.2024", controls);
        Assert.Contains("Controale planificate\n[6] Agenția Națională pentru Siguranța Alimentelor", controls);
        app.Tap("5");
        Assert.Contains("Fără încălcări", app.Tap("Rezultatul"));
    }

    /// <summary>
    /// Opens a list, taps one record and then, if given, a panel of its details page.
    /// </summary>
    async Task<string> Open(string list, string item, string panel = null)
    {
        var app = await MyDataApp.SignedIn(backend);
        app.Go(list);
        var details = app.Tap(item);
        return panel == null ? details : app.Tap(panel);
    }
}
