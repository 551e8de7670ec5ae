using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.MyData.Src.Views;

/// <summary>
/// What every "my data" list screen does: load the register's records (again, fresh from the
/// register, on a pull), tell when they were updated and how many there are, and open one record
/// on its details page under the query key "model".
/// </summary>
public abstract partial class MyDataListViewModel<T> : BaseViewModel
{
    protected readonly INavigationService _navigationService;
    private readonly string _detailsRoute;

    [ObservableProperty] private List<T> items = new();
    [ObservableProperty] private int totalItems;
    [ObservableProperty] private string lastDateUpdateList = "-";
    [ObservableProperty] private bool showNoResultFound;
    [ObservableProperty] private string emptyListMessage = "";
    [ObservableProperty] private bool isRefreshing;
    [ObservableProperty] private bool isRequestOngoing;

    protected MyDataListViewModel(INavigationService navigationService, string detailsRoute)
    {
        _navigationService = navigationService;
        _detailsRoute = detailsRoute;
    }

    /// <summary>
    /// Asks the register; null when it could not be reached.
    /// </summary>
    protected abstract Task<DataResult<List<T>>> Fetch(bool forceUpdate);

    /// <summary>
    /// Lets a screen derive its own figures from the records just shown.
    /// </summary>
    protected virtual void Loaded(List<T> list)
    {
    }

    public async Task OnAppearing()
    {
        if (Items.Count == 0)
            await Load(false);
    }

    protected async Task Load(bool forceUpdate)
    {
        IsRequestOngoing = !IsRefreshing;
        var result = await Fetch(forceUpdate);
        if (result?.Data != null)
        {
            Items = result.Data;
            TotalItems = result.Data.Count;
            LastDateUpdateList = result.UpdatedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
        }
        ShowNoResultFound = result?.Data == null || result.Data.Count == 0;
        EmptyListMessage = result?.Data == null ? Translations.SomethingWrong : Translations.NoResultsFound;
        if (result?.Data != null)
            Loaded(result.Data);
        IsRequestOngoing = false;
        IsRefreshing = false;
    }

    [RelayCommand]
    private async Task RefreshList() => await Load(true);

    [RelayCommand]
    private async Task ListItemClicked(T item)
    {
        if (item != null)
            await _navigationService.GoToAsync(_detailsRoute, new Dictionary<string, object> { { "model", item } });
    }

    [RelayCommand]
    private async Task GoBack() => await _navigationService.GoBackAsync();
}
