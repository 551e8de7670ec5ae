/*
 * Drives the My data hub. Each area tile shows a short summary read from the static MyDataSummary
 * cache, where a negative value means "not known yet" and shows as a dash. CheckAuth gates loading
 * on sign-in and opens the sheet through a callback the view supplies; Authenticate closes that
 * sheet and loads on success. LoadSummary asks each register's service only for the summaries
 * still unknown, or for all of them on pull-to-refresh, writes them into the cache, and then
 * ShowSummary rebuilds the tiles from it. The constructor shows the cached values at once, so
 * tiles appear before any request.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.ApiServices;
using ZALREVIA.MyData.Src.ApiServices;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.MyData.Src.Utils;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.MyData.Src.ViewModels.Main;

/// <summary>
/// One area of the citizen's data on the hub: its name, its summary and the screen it opens.
/// </summary>
public class MyDataArea
{
    public MyDataArea(string name, string summary, string route)
    {
        Name = name;
        Summary = summary;
        Route = route;
    }

    public string Name { get; }
    public string Summary { get; }
    public string Route { get; }
}

/// <summary>
/// The "My data" hub: one tile an area with its summary (kept in MyDataSummary until sign-out),
/// each leading to its screen. The areas need a signed-in citizen, so without one the sign-in
/// sheet opens.
/// </summary>
public partial class MyDataMainViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;
    private readonly IAuthenticationService _authenticationService;

    /// <summary>
    /// Set by the page. CheckAuth and Authenticate invoke them without a null check, so both must
    /// be assigned before those run.
    /// </summary>
    public Func<Task> OpenAuthBottomSheetAction;
    public Func<Task> CloseAuthBottomSheetAction;

    /// <summary>
    /// Always replaced as a whole new list, never changed in place, so the change notification
    /// rebuilds the tiles.
    /// </summary>
    [ObservableProperty] private List<MyDataArea> areas = new();
    [ObservableProperty] private bool isRefreshing;

    public MyDataMainViewModel(INavigationService navigationService, IAuthenticationService authenticationService)
    {
        _navigationService = navigationService;
        _authenticationService = authenticationService;
        // Builds tiles from whatever the cache holds so far, with a dash for each value not yet
        // known.
        ShowSummary();
    }

    public async Task CheckAuth()
    {
        // Without a signed-in citizen only the sheet opens and nothing is loaded.
        if (!await _authenticationService.IsAuthenticated())
        {
            await OpenAuthBottomSheetAction.Invoke();
            return;
        }
        // false: keep the cached summaries and fetch only the missing ones.
        await LoadSummary(false);
    }

    [RelayCommand]
    private async Task Authenticate()
    {
        var (status, _) = await _authenticationService.Authenticate();
        // The sheet closes whether sign-in succeeded or not; loading follows only on success.
        await CloseAuthBottomSheetAction.Invoke();
        if (status)
            await LoadSummary(false);
    }

    [RelayCommand]
    private async Task RefreshList()
    {
        await LoadSummary(true);
        // Cleared only after the whole load finishes, which ends the pull-to-refresh spinner.
        IsRefreshing = false;
    }

    [RelayCommand]
    private async Task AreaClicked(MyDataArea area) => await _navigationService.GoToAsync(area.Route);

    [RelayCommand]
    private async Task GoBack() => await _navigationService.GoBackAsync();

    /// <summary>
    /// Asks the registers for the summaries not known yet (all of them when refreshing); the
    /// year-bound ones are of the last finished year.
    /// </summary>
    private async Task LoadSummary(bool refresh)
    {
        IsBusy = true;
        // Year-bound summaries use the last finished calendar year: in year Y this is Y-1, from 1
        // January to 31 December.
        var lastYear = DateTime.Today.Year - 1;
        var yearStart = new DateTime(lastYear, 1, 1);
        var yearEnd = new DateTime(lastYear, 12, 31);
        // A negative Item2 marks the social insurance total as unknown.
        if (refresh || MyDataSummary.GetSocialInsurance().Item2 < 0)
        {
            // Contributions of every employer and month in the year are summed. A null answer
            // leaves the cache unknown, so the next load tries again.
            var records = (await new SocialSecurityApi().GetSocialSecurityTransactions(yearStart, yearEnd, refresh, true, false, true))?.Data;
            if (records != null)
                MyDataSummary.SetSocialInsurance(new(lastYear, (double)records.Sum(r => r.CalculatedContributions)));
        }
        if (refresh || MyDataSummary.GetFiscalSituation().debts < 0)
        {
            // Only one year is asked for, so it comes back as firstYear.
            var year = (await new FiscalSituationService().GetConsolidateList(new() { lastYear.ToString() }, refresh, true, false))?.data?.firstYear;
            if (year != null)
                MyDataSummary.SetFiscalSituation(new() { year = lastYear, incomings = (double)year.Incomings, debts = (double)year.Debts, badgeCount = year.Debts > 0 ? 1 : 0 });
        }
        if (refresh || MyDataSummary.GetContraventions() < 0)
            Count(await new ContraventionService().GetContraventionList(null, null, refresh, true, false), l => l.Count(c => !c.IsPaid), MyDataSummary.SetContraventions);
        if (refresh || MyDataSummary.GetImmovables() < 0)
            Count(await new ImmovablePropertyService().GetImmovableList(refresh, true, false), l => l.Count, MyDataSummary.SetImmovables);
        if (refresh || MyDataSummary.GetVehicles() < 0)
            Count(await new VehicleService().GetVehicleList(refresh, true, false), l => l.Count, MyDataSummary.SetVehicles);
        if (refresh || MyDataSummary.GetPledges() < 0)
            Count(await new PledgesService().GetPledgesList(refresh, true, false), l => l.Count, MyDataSummary.SetPledges);
        if (refresh || MyDataSummary.GetDossiers() < 0)
            Count(await new DossiersService().GetDossiersList(refresh, true, false), l => l.Count, MyDataSummary.SetDossiers);
        if (refresh || MyDataSummary.GetPermits() < 0)
            Count(await new PermitsService().GetPermitsList(refresh, true, false), l => l.Count, MyDataSummary.SetPermits);
        if (refresh || MyDataSummary.GetChildrens() < 0)
            Count(await new ChildrensService().GetChildrensList(refresh, true, false), l => l.Count, MyDataSummary.SetChildrens);
        if (refresh || MyDataSummary.GetBorderCrossing().Item2 < 0)
        {
            // The period here is the twelve months up to today, not the last calendar year.
            var crossings = (await new BorderCrossService().GetCrossingList(DateTime.Today.AddYears(-1), DateTime.Today, false, refresh, true, false, true))?.Data;
            if (crossings != null)
                MyDataSummary.SetBorderCrossing(new(crossings.Count == 0 ? "-" : crossings.Max(c => c.CrossingDate).ToString("dd.MM.yyyy"), crossings.Count));
        }
        // Inspections are asked for one company's Idno, so companies and controls share this
        // branch; if either is unknown, both reload.
        if (refresh || MyDataSummary.GetBussiness() < 0 || MyDataSummary.GetControls().Item1 < 0)
        {
            var companies = (await new BussinessService().GetBussinessList(refresh, true, false))?.Data;
            if (companies != null)
                MyDataSummary.SetBussiness(companies.Count);
            // Only the first company's inspections of the current year feed the tile. With no
            // companies, the controls stay unknown.
            if (companies?.FirstOrDefault() is { } company)
            {
                var performed = (await new ControlsService().GetPerformedList(DateTime.Today.Year, company.Idno, refresh, true, false))?.Data;
                var planned = (await new ControlsService().GetPlannedList(DateTime.Today.Year, company.Idno, refresh, true, false))?.Data;
                // Both lists must arrive; if either is missing, the controls tile keeps its old
                // value.
                if (performed != null && planned != null)
                    MyDataSummary.SetControls(new(performed.Count, planned.Count));
            }
        }
        // Tiles are rebuilt once, after all the requests.
        ShowSummary();
        IsBusy = false;
    }

    /// <summary>
    /// Writes the count only when the answer and its data are present. A null answer keeps the
    /// cached value, which stays negative if it was unknown.
    /// </summary>
    private static void Count<T>(DataResult<List<T>> result, Func<List<T>, int> count, Action<int> set)
    {
        if (result?.Data != null)
            set(count(result.Data));
    }

    private void ShowSummary()
    {
        // A negative value shows as a dash; otherwise the custom text if given, else the number.
        // Known(3) gives "3", and Known(-1, "x") gives "-".
        static string Known(int value, string text = null) => value < 0 ? "-" : text ?? value.ToString();
        var social = MyDataSummary.GetSocialInsurance();
        var fiscal = MyDataSummary.GetFiscalSituation();
        var crossing = MyDataSummary.GetBorderCrossing();
        var controls = MyDataSummary.GetControls();
        // The controls tile shows performed / planned, for example "2 / 5", and the border tile
        // shows the count with the last crossing's day.
        Areas = new List<MyDataArea>
        {
            new(Translations.SocialSecurity, social.Item2 < 0 ? "-" : $"{social.Item1}: {ParsersUtils.FormatDouble(social.Item2)} MDL", "SocialSecurityMainPage"),
            new(Translations.PensionCalculator, "", "PensionCalculatorPage"),
            new(Translations.FiscalSituation, fiscal.debts < 0 ? "-" : $"{fiscal.year}: {Translations.Incomes} {ParsersUtils.FormatDouble(fiscal.incomings)} MDL, {Translations.Debts} {ParsersUtils.FormatDouble(fiscal.debts)} MDL", "FiscalSituationPage"),
            new(Translations.ImmovableGoods, Known(MyDataSummary.GetImmovables()), "ImmovablePropertyPage"),
            new(Translations.Vehicles, Known(MyDataSummary.GetVehicles()), "VehiclesPage"),
            new(Translations.BorderCrossings, Known(crossing.Item2, $"{crossing.Item2} ({crossing.Item1})"), "BorderCrossPage"),
            new(Translations.Pledges, Known(MyDataSummary.GetPledges()), "PledgesPage"),
            new(Translations.PermissiveActs, Known(MyDataSummary.GetPermits()), "PermitsPage"),
            new(Translations.Dossiers, Known(MyDataSummary.GetDossiers()), "DossiersPage"),
            new(Translations.Business, Known(MyDataSummary.GetBussiness()), "BussinessPage"),
            new(Translations.MinorChildren, Known(MyDataSummary.GetChildrens()), "ChildrensPage"),
            new(Translations.Contraventions, Known(MyDataSummary.GetContraventions(), $"{MyDataSummary.GetContraventions()} {Translations.Unpaid.ToLower()}"), "ContraventionsPage"),
            new(Translations.StateControls, Known(controls.Item1, $"{controls.Item1} / {controls.Item2}"), "ControlsPage"),
        };
    }
}
