/*
 * Loads the access-history entries for a date range into HistoryList and opens an entry's details
 * by its Id. CurrentFilter picks the range. SecondFilter covers the past year up to today, Custom
 * uses FromDate and ToDate, and any other value, including the starting FirstFilter and a null
 * filter, covers the past month. Choosing Custom only sets CustomFilterClicked; the load waits for
 * ApplyOtherFilters. Each load stamps LastDateUpdateList with the local time and flags an empty
 * result.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Enums;
using ZALREVIA.Shared;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Profile.ViewModels.SecureSettings;

/// <summary>
/// Who accessed the citizen's data: in the last month (the first filter, shown at start), the last
/// year, or a period chosen with the two date pickers. The page builds it itself, so its services
/// come from the app.
/// </summary>
public partial class HistoryAccessDataViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;
    private readonly HistoryAccesDataAPIService _service = new();

    public ObservableCollection<HistoryAccessDataModel> HistoryList { get; } = new();

    [ObservableProperty] private DateFilterType? currentFilter = DateFilterType.FirstFilter;
    [ObservableProperty] private bool customFilterClicked;
    [ObservableProperty] private string lastDateUpdateList;
    [ObservableProperty] private bool showNoResultFound;
    [ObservableProperty] private bool isRefreshing;
    [ObservableProperty] private bool isRequestOngoing;
    [ObservableProperty][NotifyPropertyChangedFor(nameof(ApplyButtonClickable))] private DateTime? fromDate;
    [ObservableProperty][NotifyPropertyChangedFor(nameof(ApplyButtonClickable))] private DateTime? toDate;

    /// <summary>
    /// The chosen period applies once both ends are picked, the start not after the end.
    /// </summary>
    public bool ApplyButtonClickable => FromDate != null && ToDate != null && FromDate <= ToDate;

    public HistoryAccessDataViewModel()
    {
        // The navigation service comes from the static AuthenticationManager.ZalreviaApp, so that
        // must be set before this view model is built or this line throws.
        _navigationService = AuthenticationManager.ZalreviaApp.Services.GetRequiredService<INavigationService>();
        // This call is not awaited, so the first load runs after the constructor returns.
        LoadHistory(false);
    }

    private async Task LoadHistory(bool forceUpdate)
    {
        IsRequestOngoing = true;
        var today = DateTime.Today;
        // AddMonths and AddYears clamp the day. From the 31st, the one-month range starts on the
        // last day of the shorter previous month, and from a 29 February the one-year range starts
        // on 28 February. Custom passes FromDate and ToDate as they are, nulls included.
        var (from, to) = CurrentFilter switch
        {
            DateFilterType.SecondFilter => (today.AddYears(-1), today),
            DateFilterType.Custom => (FromDate, ToDate),
            _ => ((DateTime?)today.AddMonths(-1), (DateTime?)today),
        };
        var response = await _service.GetHistoryList(from, to, forceUpdate);
        HistoryList.Clear();
        foreach (var entry in response?.data ?? new())
            HistoryList.Add(entry);
        // The range uses DateTime.Today, but this stamp uses DateTime.Now so it carries hours and
        // minutes, e.g. "05.03.2024 14:07" in dd.MM.yyyy HH:mm.
        LastDateUpdateList = DateTime.Now.ToString("dd.MM.yyyy HH:mm");
        ShowNoResultFound = HistoryList.Count == 0;
        IsRequestOngoing = false;
    }

    [RelayCommand]
    async Task SelectRangeFilterClicked(DateFilterType? filter)
    {
        // CurrentFilter is stored even for Custom, so a later refresh or apply loads with FromDate
        // and ToDate.
        CurrentFilter = filter;
        CustomFilterClicked = filter == DateFilterType.Custom;
        if (!CustomFilterClicked)
            await LoadHistory(false);
    }

    [RelayCommand]
    async Task ApplyOtherFilters()
    {
        // This does not check ApplyButtonClickable, so the load uses whatever FromDate and ToDate
        // hold.
        CustomFilterClicked = false;
        await LoadHistory(false);
    }

    [RelayCommand]
    async Task RefreshList()
    {
        await LoadHistory(true);
        IsRefreshing = false;
    }

    [RelayCommand]
    async Task OpenDetails(HistoryAccessDataModel entry)
    {
        // Only the entry's Id travels, under "id", and the details view model fetches the entry
        // again from it.
        await _navigationService.GoToAsync("HistoryAccesDetailsPage", new Dictionary<string, object> { ["id"] = entry.Id }, true);
    }

    [RelayCommand]
    async Task Close()
    {
        await _navigationService.GoBackAsync(1, true);
    }
}
