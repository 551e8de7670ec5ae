/*
 * Lists regions in pages of ten, with search and a load-more step; page 1 resets the list and
 * records the total page count, and later pages append. The search text and page counter are kept
 * in fields, so LoadNextPage keeps the same filter, and a tapped region is stored under "Region"
 * before returning.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.Shared.Networking.Models.Common;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.ApplicationModel;

namespace ZALREVIA.Payments.ViewModels.Forms;

public partial class RegionsListViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;

    public ObservableCollection<Locality> Regions { get; set; } = [];

    [ObservableProperty]
    public bool showNoResultFound;

    [ObservableProperty]
    public bool showMoreButton;

    private int _totalPages;

    private LocalitiesService _service = new();

    private string _searchText = "";

    private int _nrPages = 1;

    public RegionsListViewModel(INavigationService navigation)
    {
        _navigationService = navigation;

        // The first page, with an empty search, is requested when the view model is built, without
        // waiting for it.
        Task.Run(async () =>
        {
            await GetRegionPage(1, _searchText);
        });
    }

    [RelayCommand]
    public async Task Back()
    {
        await _navigationService.GoBackAsync();
    }

    private async Task GetRegionPage(int page, string searchQuery)
    {
        IsBusy = true;
        var result = await _service.GetRegions(page, 10, searchQuery);
        IsBusy = false;
        ShowNoResultFound = false;

        if (result != null && result.data != null)
        {
            // Only the first page replaces the list, sets the total page count and shows the more
            // button; later pages only add items.
            if (page == 1)
            {
                Regions.Clear();
                _totalPages = result.data.TotalPages;
                ShowMoreButton = true;
            }
            MainThread.BeginInvokeOnMainThread(() =>
            {
                foreach (var item in result.data.Data)
                {
                    Regions.Add(item);
                }
            });
        }
    }

    [RelayCommand]
    public async Task SearchTextChanged(string text)
    {
        _searchText = text;
        // Resetting the counter makes later LoadNextPage calls continue from page 2 of the new
        // search.
        _nrPages = 1;
        _totalPages = 0;
        ShowMoreButton = false;
        await GetRegionPage(1, text);
    }

    [RelayCommand]
    public async Task ListItem_Clicked(Locality model)
    {
        DataStorageSingleton.Instance.Put("Region", model);

        await _navigationService.GoBackAsync();
    }

    [RelayCommand]
    public async Task LoadNextPage()
    {
        // With 3 total pages, the first call loads page 2; the second loads page 3 and, since the
        // counter now equals the total, hides the button. With 1 total page, nothing loads and the
        // button is hidden at once.
        if (_nrPages < _totalPages)
        {
            await GetRegionPage(++_nrPages, _searchText);
        }
        if (_nrPages == _totalPages)
        {
            ShowMoreButton = false;
        }
    }
}
