/*
 * Shows a paged list of payins that can be narrowed by a text search, appends further pages on
 * request, and returns the tapped payin to the previous page through the shared data store under
 * the key "Payin". The full list requests pages of 25 and drops items whose Code is in a fixed
 * exclusion list. Search results, also 25 per page, are added unfiltered. _searchText picks which
 * source LoadNextPage continues, and _nrPages and _totalPages track progress within it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.Shared.Networking.Models.Common;
using ZALREVIA.Payments.Models.PaymentsHistory;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ZALREVIA.Payments.ViewModels.BankAccounts;

public partial class PayinViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;

    public PayinViewModel(INavigationService navigation)
    {
        _navigationService = navigation;
        // The first page load is started without awaiting so the constructor does not wait for it.
        _ = GetPayinsPage(1);
    }

    [RelayCommand]
    public async Task Back() =>
        await _navigationService.GoBackAsync(1, true);

    MainServices _service = new MainServices(); 

    [ObservableProperty]
    private ObservableCollection<PayinModel> payinModels = new ObservableCollection<PayinModel>();

    string _searchText = "";
    int _nrPages = 1, _totalPages = 1;

    [ObservableProperty]
    public bool showNoResultFound;

    private async Task GetPayinsPage(int page)
    {
        IsBusy = true;

        var result = await _service.GetPayins(page, 25);
        IsBusy = false;

        // A failure or an empty result only sets ShowNoResultFound; the list and the counters are
        // left as they were.
        if (result == null || result.error != null || result.data == null || result.data.TotalPages == 0)
        {
            ShowNoResultFound = true;
        }
        else if (result.data != null)
        {
            // Page 1 resets the counters but does not clear PayinModels; SearchTextChanged clears
            // it before calling here.
            if (page == 1)
            {
                _nrPages = 1;
                _totalPages = result.data.TotalPages;

                ShowNoResultFound = false;
            }

            var excludedCodes = new List<string>
            {
                "ALP01",
                "CCD01",
                "DSI01",
                "DSH01",
                "ITM01",
                "IAC01",
                "PSS01",
                "SAL01",
                "CPA01",
                "CPT01",
                "CPC01"  
            };

            foreach (var item in result.data.Data)
            {
                // Filtering happens after paging, so a page can show fewer than 25 items, or none,
                // while more pages remain.
                if (!excludedCodes.Contains(item.Code))
                {
                    PayinModels.Add(item);
                }
            }
        }
    }

    [RelayCommand]
    public async Task SearchTextChanged(string text)
    {
        _searchText = text;
        _nrPages = 0;
        // With both counters at 0, LoadNextPage does nothing until a first page of the new source
        // succeeds.
        _totalPages = 0;

        if (!string.IsNullOrEmpty(text))
        {
            PayinModels.Clear();
            await GetSearchPayinPage(1);
        }
        else
        {
            PayinModels.Clear();
            await GetPayinsPage(1);
        }
    }
    private async Task GetSearchPayinPage(int page)
    {
        IsBusy = true;

        var result = await _service.SearchPayins(_searchText, page, 25);
        IsBusy = false;

        if (result == null || result.error != null || result.data == null || result.data.TotalPages == 0)
        {
            ShowNoResultFound = true;
        }
        else if (result.data != null)
        {
            if (page == 1)
            {
                _nrPages = 1;
                _totalPages = result.data.TotalPages;

                ShowNoResultFound = false;
            }

            foreach (var item in result.data.Data)
            {
                PayinModels.Add(item);
            }

        }
    }
    [RelayCommand]
    public async Task ListItem_Clicked(PayinModel model)
    {
        DataStorageSingleton.Instance.Put("Payin", model);
       
        // The stored entry is read back only to log its Name before navigating back.
        var data = DataStorageSingleton.Instance.Get("Payin") as PayinModel;

        Logg.Log("Payin put" + data.Name);
        await _navigationService.GoBackAsync(1, true);
    }

    public async Task LoadNextPage()
    {
        // Example: after page 1 reports 4 pages, each call loads the next page until _nrPages
        // reaches 4.
        if (_nrPages < _totalPages)
        {
            if (string.IsNullOrEmpty(_searchText))
                await GetPayinsPage(++_nrPages);
            else
                await GetSearchPayinPage(++_nrPages);
        }
    }
}
