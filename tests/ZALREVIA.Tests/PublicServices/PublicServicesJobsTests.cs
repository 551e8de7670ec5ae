/*
 * Builds the app with the PublicServices module added, points each PublicServices route at a page
 * whose binding context the app's service provider resolves, and then drives the view models'
 * commands on the UI thread. After each navigating command, the next view model is read from the
 * page Shell shows on top. Catalogue waits until the main view model has loaded its categories, so
 * every test starts from a filled catalogue. The assertions check the backend's categories, codes
 * and titles, and what the phone recorded as opened or shared.
 */
using ZALREVIA.Phone;
using ZALREVIA.PublicServices;
using ZALREVIA.PublicServices.ViewModels;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Tests.Infrastructure;
using ZALREVIA.Tests.Shared;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.PublicServices;

/// <summary>
/// One test a job of the PublicServices part, through its view models as AddPublicServicesModule
/// registers them, each page's route pointing at a page bound to the view model the app gives it.
/// </summary>
[Collection(BackendCollection.Name)]
public class PublicServicesJobsTests(BackendFixture backend)
{
    /// <summary>
    /// Routing is global, and Route unregisters before registering, so each call replaces the
    /// factories of any earlier app; the lambdas capture this app, so pages resolve from the latest
    /// one built.
    /// </summary>
    internal static SharedApp App(BackendFixture backend)
    {
        var app = new SharedApp(backend, builder => builder.AddPublicServicesModule());
        // GetService runs on every navigation, so whether a page gets a new or a shared view model
        // follows from how the module registers that type.
        foreach (var (route, vm) in new (string, Type)[] { ("ServiceListPage", typeof(ServiceListViewModel)), ("ServiceDetailsPage", typeof(ServiceDetailsViewModel)),
            ("MyRequestsPage", typeof(MyRequestViewModel)), ("MyRequestDetailPage", typeof(MyRequestDetailViewModel)), ("SearchPublicServicePage", typeof(SearchPublicServiceViewModel)) })
            Route(route, () => new ContentPage { BindingContext = app.Phone.Services.GetService(vm) });
        return app;
    }

    /// <summary>
    /// The cast throws if the top page is bound to another type, so call this only after the
    /// navigating command has completed.
    /// </summary>
    static T Top<T>(SharedApp app) => (T)app.Shell.CurrentPage.BindingContext;

    static async Task<PublicServicesMainViewModel> Catalogue(SharedApp app)
    {
        var vm = app.Get<PublicServicesMainViewModel>();
        // Until polls every 25 ms up to 400 times before asserting; also waiting for
        // IsRequestOngoing to clear means the load has finished, not just begun filling the list.
        await Until(() => vm.CitizenServices.Count > 0 && !vm.IsRequestOngoing);
        return vm;
    }

    [Fact]
    public async Task Job1_TheCatalogueListsTheCategoriesForCitizensAndForBusiness()
    {
        var vm = await Catalogue(App(backend));

        // Assert.Equal on sequences also compares order, so the category order is part of the
        // check; transport and taxes appear under both tabs.
        Assert.Equal(new[] { "Acte de identitate", "Transport și vehicule", "Protecție socială", "Impozite și taxe" }, vm.CitizenServices.Select(c => c.DisplayName));
        Assert.Equal(new[] { "Transport și vehicule", "Impozite și taxe", "Înregistrarea afacerii", "Autorizații și licențe" }, vm.BusinessServices.Select(c => c.DisplayName));
    }

    [Fact]
    public async Task Job2_ACategoryOfTheShownTabListsItsServicesElectronicOnesFirst()
    {
        var app = App(backend);
        var vm = await Catalogue(app);

        await Ui(async () =>
        {
            // The business tab is selected first so the category is clicked from the tab being
            // shown.
            vm.SelectBusinessTabCommand.Execute(null);
            await vm.CategoryClickedCommand.ExecuteAsync(vm.BusinessServices.First(c => c.Id == "c-transport"));
            var list = Top<ServiceListViewModel>(app);
            await Until(() => list.ServicesList.Count > 0);
            Assert.Equal("Transport și vehicule", list.Title);
            Assert.Equal(new[] { "ASP-VH-03" }, list.ServicesList.Select(s => s.Code));

            // Closing the first list returns to the catalogue before the citizen category is
            // opened from it.
            await list.CloseCommand.ExecuteAsync(null);
            vm.SelectCitizenTabCommand.Execute(null);
            await vm.CategoryClickedCommand.ExecuteAsync(vm.CitizenServices.First(c => c.Id == "c-identitate"));
            list = Top<ServiceListViewModel>(app);
            await Until(() => list.ServicesList.Count > 0);
            // This order is the one the test name describes, with the electronic services first.
            Assert.Equal(new[] { "ASP-CN-02", "ASP-PAS-01", "ASP-BI-01" }, list.ServicesList.Select(s => s.Code));
        });
    }

    [Fact]
    public async Task Job3_AServiceShowsItsDetailsAndIsRequestedOnline()
    {
        var app = App(backend);
        var vm = await Catalogue(app);

        await Ui(async () =>
        {
            await vm.CategoryClickedCommand.ExecuteAsync(vm.CitizenServices.First(c => c.Id == "c-social"));
            var list = Top<ServiceListViewModel>(app);
            await Until(() => list.ServicesList.Count > 0);
            await list.ListItemClickedCommand.ExecuteAsync(list.ServicesList.First(s => s.Code == "CNAS-PV-01"));
            var details = Top<ServiceDetailsViewModel>(app);
            // The details load after navigation, so the model is only read once its code matches.
            await Until(() => details.Model.Code == "CNAS-PV-01");
            Assert.Equal("Stabilirea pensiei pentru limită de vârstă", details.Model.Title.Ro);
            Assert.True(details.EService && details.RequestOnline && details.ProcessObtainsShow);
            await details.RequestOnlineServiceCommand.ExecuteAsync(null);
        });

        // Opened records each request to open a link as a line prefixed with its kind, here
        // "[open] " and the service's address.
        Assert.Contains("[open] https://servicii.example.md/CNAS-PV-01", PhoneEssentials.Opened);
    }

    [Fact]
    public async Task Job4_TheSearchFindsTheServicesHoldingEveryWordAndAnEmptyTermNothing()
    {
        var app = App(backend);
        var vm = await Catalogue(app);

        await Ui(async () =>
        {
            await vm.SearchCommand.ExecuteAsync(null);
            var search = Top<SearchPublicServiceViewModel>(app);
            search.SearchText = "pasaport";
            await search.SearchCommand.ExecuteAsync(null);
            Assert.Equal(new[] { "ASP-PAS-01" }, search.ServicesList.Select(s => s.Code));
            Assert.False(search.ShowNoResultFound);

            await search.ListItemClickedCommand.ExecuteAsync(search.ServicesList[0]);
            var details = Top<ServiceDetailsViewModel>(app);
            await Until(() => details.Model.Code == "ASP-PAS-01");
            await details.CloseCommand.ExecuteAsync(null);

            // An empty term must clear the list and raise the no-result flag rather than list
            // everything.
            search.SearchText = "";
            await search.SearchCommand.ExecuteAsync(null);
            Assert.Empty(search.ServicesList);
            Assert.True(search.ShowNoResultFound);
        });
    }

    [Fact]
    public async Task Job5_MyRequestsListEveryRequestAndAFinishedOnesDocumentIsDownloaded()
    {
        var app = App(backend);
        var vm = await Catalogue(app);

        await Ui(async () =>
        {
            // Authenticate returns a pair whose first item tells whether sign-in succeeded; My
            // Requests needs a signed-in user.
            Assert.True((await app.Get<IAuthenticationService>().Authenticate()).Item1);
            await vm.MyRequestsCommand.ExecuteAsync(null);
            var requests = Top<MyRequestViewModel>(app);
            await Until(() => requests.RequestsList.Count > 0 && !requests.IsRequestOtgoing);
            // One of them has no estimated date yet: it is listed with the others.
            Assert.Contains(requests.RequestsList, r => r.OrderNumber == "CR-2026-0006011" && r.EstimateResponseDate == null);
            Assert.False(requests.ShowNoResultFound);

            var finished = requests.RequestsList.Single(r => r.OrderNumber == "CR-2026-0004512");
            Assert.True(finished.HasDocument);
            await requests.DownloadDocumentCommand.ExecuteAsync(finished);
        });

        // The share line ends with ": " and the file path; slicing after the first ": " keeps only
        // the path, so "[share] x: /tmp/a.pdf" gives "/tmp/a.pdf".
        var shared = PhoneEssentials.Opened.Last(l => l.StartsWith("[share] "));
        var path = shared[(shared.IndexOf(": ") + 2)..];
        // A PDF file begins with "%PDF", so this checks the downloaded document was saved as one.
        Assert.StartsWith("%PDF", File.ReadAllText(path));
    }

    [Fact]
    public async Task Job6_ARequestOpensWithItsDetails()
    {
        var app = App(backend);
        await Ui(async () =>
        {
            Assert.True((await app.Get<IAuthenticationService>().Authenticate()).Item1);
            // The view model is taken straight from the container, without navigating, and loads
            // its list on its own.
            var requests = app.Get<MyRequestViewModel>();
            await Until(() => requests.RequestsList.Count > 0);
            var request = requests.RequestsList.Single(r => r.OrderNumber == "CR-2026-0005873");
            await requests.ListItemClickedCommand.ExecuteAsync(request);
            var details = Top<MyRequestDetailViewModel>(app);
            // Assert.Same requires the very instance from the list to reach the details view
            // model, not an equal copy.
            Assert.Same(request, details.Model);
            Assert.Equal("Ion Popescu", details.Model.ContextName);
        });
    }
}
