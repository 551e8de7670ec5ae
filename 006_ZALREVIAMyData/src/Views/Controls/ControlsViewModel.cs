/*
 * Shows the state inspections of one company in one year, in two lists: performed and planned.
 * OnAppearing loads the citizen's companies once and selects the first. That selection, and any
 * later change of company or year, starts Load through the generated change hooks. Load fetches
 * both lists for the selected company's Idno and year; a refresh forces the services past their
 * cache.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.ApiServices;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.MyData.Src.Views.Controls;

/// <summary>
/// The state inspections of one of the citizen's companies in one year: those performed and
/// those planned. An inspection opens on its details page.
/// </summary>
public partial class ControlsViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;
    private readonly ControlsService _service = new();
    private readonly BussinessService _bussinessService = new();

    [ObservableProperty] private List<BussinessModel> companies = new();
    [ObservableProperty] private BussinessModel selectedCompany;
    /// <summary>
    /// Five years, from three back to one ahead: in year Y, Y-3 to Y+1.
    /// </summary>
    [ObservableProperty] private List<int> years = Enumerable.Range(DateTime.Today.Year - 3, 5).ToList();
    [ObservableProperty] private int selectedYear = DateTime.Today.Year;
    [ObservableProperty] private List<ControlModel> performedList = new();
    [ObservableProperty] private List<ControlModel> plannedList = new();
    [ObservableProperty] private string lastDateUpdateList = "-";
    [ObservableProperty] private bool isRefreshing;
    [ObservableProperty] private bool isRequestOngoing;

    public ControlsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public async Task OnAppearing()
    {
        // If companies are already loaded, the page was shown before, and the current lists are
        // kept.
        if (Companies.Count > 0)
            return;
        IsRequestOngoing = true;
        Companies = (await _bussinessService.GetBussinessList())?.Data ?? new();
        // Setting this fires OnSelectedCompanyChanged, which starts Load. With no companies it
        // becomes null, and Load returns at once.
        SelectedCompany = Companies.FirstOrDefault();
        IsRequestOngoing = false;
    }

    /// <summary>
    /// A change of company or year reloads without forcing, so cached answers may be reused.
    /// </summary>
    async partial void OnSelectedCompanyChanged(BussinessModel value) => await Load(false);

    async partial void OnSelectedYearChanged(int value) => await Load(false);

    private async Task Load(bool forceUpdate)
    {
        if (SelectedCompany == null)
            return;
        // A pull-to-refresh has its own spinner, so the busy indicator shows only for other loads.
        IsRequestOngoing = !IsRefreshing;
        var performed = await _service.GetPerformedList(SelectedYear, SelectedCompany.Idno, forceUpdate);
        var planned = await _service.GetPlannedList(SelectedYear, SelectedCompany.Idno, forceUpdate);
        PerformedList = performed?.Data ?? new();
        PlannedList = planned?.Data ?? new();
        // The update time comes from the planned answer, or from the performed one when planned is
        // null; it is a dash when neither has one.
        LastDateUpdateList = (planned ?? performed)?.UpdatedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
        IsRequestOngoing = false;
        IsRefreshing = false;
    }

    [RelayCommand]
    private async Task RefreshList() => await Load(true);

    [RelayCommand]
    private async Task ControlClicked(ControlModel control)
    {
        await _navigationService.GoToAsync("ControlDetailsPage", new Dictionary<string, object>
        {
            { "model", control },
            { "title", control.Performed ? Translations.PerformedControls : Translations.PlannedControls }
        });
    }

    [RelayCommand]
    private async Task GoBack() => await _navigationService.GoBackAsync();
}
