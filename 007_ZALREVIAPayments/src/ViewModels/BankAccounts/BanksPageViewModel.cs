/*
 * Backs a paged bank picker: the constructor loads the first page of banks, a search box switches
 * to paged search results, and a load-more command appends the next page of whichever source is
 * active. _searchText, _nrPages and _totalPages are shared state that decide which service
 * LoadNextPage calls and when ShowMoreButton is hidden. Tapping a bank stores it under the key
 * "Bank" in the shared data store and navigates back.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Models;
using ZALREVIA.Shared.Networking.Models.Common;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Utility;
using Microsoft.Maui.ApplicationModel;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ZALREVIA.Payments.ViewModels.BankAccounts;

public partial class BanksPageViewModel : BaseViewModel
{ 
    private readonly INavigationService _navigationService;

    public BanksPageViewModel(INavigationService navigation)
    {
        _navigationService = navigation;
        GetBanksPage(1);
    }

    [RelayCommand]
    public async Task Back() 
    {
        await _navigationService.GoBackAsync(1, true);

    }

    MainServices _mainService = new MainServices();
    BankAccountService _bankAccountService = new BankAccountService();
    public ObservableCollection<BankModel> BankModels { get; set; } = new ObservableCollection<BankModel>();
    string _searchText = "";
    /// <summary>
    /// _nrPages is the last page loaded and _totalPages is the page count reported by page 1;
    /// SearchTextChanged zeroes both, so no further page loads until a new first page succeeds.
    /// </summary>
    int _nrPages = 1, _totalPages;

    [ObservableProperty]
    public bool showNoResultFound;

    [ObservableProperty]
    public bool showMoreButton;


    /// <summary>
    /// Fetches one page of 10 banks. Page 1 replaces the list and resets the counters, and later
    /// pages append. A null result or null data leaves the list untouched.
    /// </summary>
    private async Task GetBanksPage(int page)
    {
        IsBusy = true;

        var result = await _mainService.GetBanks(page, 10);
        IsBusy = false;
        ShowNoResultFound = false;
        if (result != null && result.data != null)
        {
            if (page == 1)
            {
                BankModels.Clear();
                _nrPages = 1;
                _totalPages = result.data.TotalPages;
                ShowMoreButton = true;
            }


            foreach (var item in result.data.Data)
            {
                BankModels.Add(item);
            }

        }
    }

    [RelayCommand]
    public async Task SearchTextChanged(string text)
    {
        _searchText = text;
        // With both counters zeroed, LoadNextPage does nothing until page 1 of the new source
        // reports its TotalPages. If that page fails, 0 equals 0, so the next LoadNextPage keeps
        // the button hidden.
        _nrPages = 0;
        _totalPages = 0;
        ShowMoreButton = false;
        if (!string.IsNullOrEmpty(text))
        {
            BankModels.Clear();
            await SearchBanksPage(1);
        }
        else
        {
            await GetBanksPage(1);
        }
    }

    private async Task SearchBanksPage(int page)

    {
        IsBusy = true;

        // Search pages hold 7 items, while the full list uses 10.
        var result = await _bankAccountService.SearchBanks(_searchText, page, 7);
        IsBusy = false;

        if (result == null || result.error != null || result.data == null || result.data.TotalPages == 0 )
        {
            ShowNoResultFound = true;
        }
        else if(result.data != null)
        {
            if (page == 1)
            {
                _nrPages = 1;
                _totalPages = result.data.TotalPages;

                ShowNoResultFound = false;
                ShowMoreButton = _totalPages > 1;//mereu sa apara doar de la 2 pgini, era prost daca pe 1 il apasa el se schimba nr pagini

            }
            // The items are queued onto the main thread, so they may appear after this method has
            // already returned.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                foreach (var item in result.data.Data)
                {
                    BankModels.Add(item);
                }
            });
        }
    }

    [RelayCommand]
    public async Task ListItem_Clicked(BankModel model)
    {
        Common.DataStorageSingleton.Instance.Put("Bank", model);
        await _navigationService.GoBackAsync(1, true);
    }

    [RelayCommand]
    public async Task LoadNextPage()
    {
        // Example: with _nrPages 1 and _totalPages 3, two calls load pages 2 and 3, and the second
        // call then hides the button.
        if (_nrPages < _totalPages)
        {
            if (_searchText == "" || _searchText == null)
                await GetBanksPage(++_nrPages);
            else
                await SearchBanksPage(++_nrPages);
        }
        if (_nrPages == _totalPages)
        {
            ShowMoreButton = false; 
        }
    }
}
