/*
 * Searches payable services by name through MainServices, ten at a time. The constructor starts a
 * load with empty text. SearchTextChanged restarts at page 1, and LoadNextPage adds the following
 * page while the server reports more. GetServicesPage is the one path that fills ServiceModels and
 * sets the no-result and more-button flags. A tapped item opens the service's first form page.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Models;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Payments.ViewModels;

/// <summary>
/// Finds a payable service by its name, ten a page; a tap opens the service's form.
/// </summary>
public partial class SearchServiceViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;
    private readonly MainServices _mainService = new MainServices();
    private string _searchText = "";
    /// <summary>
    /// _nrPages is the last page loaded, 0 before the first answer; _totalPages comes from the
    /// latest answer.
    /// </summary>
    private int _nrPages, _totalPages;

    public ObservableCollection<ServiceModel> ServiceModels { get; } = new ObservableCollection<ServiceModel>();

    [ObservableProperty]
    public bool showNoResultFound;

    [ObservableProperty]
    public bool showMoreButton;

    public SearchServiceViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
        _ = GetServicesPage(1);
    }

    private async Task GetServicesPage(int page)
    {
        IsBusy = true;
        var result = await _mainService.FetchServices(_searchText, page, 10);
        IsBusy = false;
        if (result?.data == null)
            return;
        // The list is cleared only once a first page has arrived, so a failed fetch keeps the old
        // results on screen.
        if (page == 1)
            ServiceModels.Clear();
        _nrPages = page;
        _totalPages = result.data.TotalPages;
        foreach (var item in result.data.Data)
            ServiceModels.Add(item);
        ShowNoResultFound = ServiceModels.Count == 0;
        // For example, after page 2 of 3 the button shows; after page 3 it hides.
        ShowMoreButton = _nrPages < _totalPages;
    }

    [RelayCommand]
    public async Task SearchTextChanged(string text)
    {
        _searchText = text ?? "";
        await GetServicesPage(1);
    }

    [RelayCommand]
    public async Task LoadNextPage()
    {
        if (_nrPages < _totalPages)
            await GetServicesPage(_nrPages + 1);
    }

    [RelayCommand]
    public async Task ServiceItem_Clicked(ServiceModel model)
    {
        await _navigationService.GoToAsync("FormInitialPage", new Dictionary<string, object> { { "Service", model } });
    }

    [RelayCommand]
    public async Task Back() => await _navigationService.GoBackAsync(1, true);
}
