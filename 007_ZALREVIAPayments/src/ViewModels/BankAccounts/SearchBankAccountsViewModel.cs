using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models;
using ZALREVIA.Shared.Networking.Models.Common;
using ZALREVIA.Payments.Network;
using ZALREVIA.Payments.Views;
using ZALREVIA.Shared.Controls;
using ZALREVIA.Shared.Extensions;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.ViewModels;
using System.Collections.ObjectModel;

namespace ZALREVIA.Payments.ViewModels.BankAccounts;

public partial class SearchBankAccountsViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;
    private readonly BankAccountService _bankAccountService = new();

    [ObservableProperty]
    private ObservableCollection<EnrollmentModel> bankAccounts = [];

    // Keep track of current page number for pagination.
    private int _nrPages;

    // Size of each page/grouping of items.
    private readonly int _pageSize = 20;
    private int _totalPages;
    private List<EnrollmentModel> AllAccounts;

    [ObservableProperty]
    private Dictionary<int, List<EnrollmentModel>> searchedAccounts;

    [ObservableProperty]
    private Dictionary<int, List<EnrollmentModel>> subLists;

    private string _searchText = "";

    [ObservableProperty]
    private bool showNoResultsFound;

    [ObservableProperty]
    private bool isToastSuccessful;

    [ObservableProperty]
    private string toastMessage;
    public Action ShowToast;

    public SearchBankAccountsViewModel(INavigationService navigation)
    {
        _navigationService = navigation;

        // Do it a thread so that the constructor loads as quick as possible.
        Task.Run(async () =>
        {
            // Not awaited, so the constructor returns before accounts load. A search typed
            // meanwhile finds AllAccounts null and shows no results.
            await GetAllBankAccounts();
        });
    }

    [RelayCommand]
    async Task Back()
    {
        await _navigationService.GoBackAsync();
    }

    [RelayCommand]
    async Task ItemSelected(EnrollmentModel model)
    {
        var navigationParameter = new Dictionary<string, object>
        {
            {"model", model }
        };
        await _navigationService.GoToAsync(nameof(BankAccountsDetailsPage), navigationParameter, true);
    }

    private async Task GetAllBankAccounts()
    {
        IsBusy = true;
        try
        {
            // Asks for one record only to learn TotalRecords, then requests every record as a
            // single page of that size. For example, 45 records give GetEnrollments(1, 45).
            var schedulesData = await _bankAccountService.GetEnrollments(1, 1);

            // With no records, AllAccounts and SubLists stay null, and page 0 below then shows the
            // no-results state.
            if (schedulesData != null && schedulesData.data != null && schedulesData.data.Data.Count > 0) {
                
                var scheduleData = await _bankAccountService.GetEnrollments(1, (int)schedulesData.data.TotalRecords);
                if (scheduleData != null && scheduleData.data != null)
                {
                    AllAccounts = scheduleData.data.Data;

                    //Group the schedules into groups of 20 items/
                    DivideAllAccountsIntoPages();
                }
            }
            // We can be executing a search when first loading this page so we need to make sure the correct information is displayed
            GetBankAccountsPage(0);
        }
        catch (Exception)
        {
            // Any failure while loading ends in the no-results state. The finally block always
            // clears IsBusy.
            ShowNoResultsFound = true;
        }
        finally
        {
            IsBusy = false;
        }
    }

    public void ShowToastMessage()
    {
        // A stored "failed" shows the translated failure text. Any other string is shown as a
        // success message with that text itself.
        if (DataStorageSingleton.Instance.Get("ShowToast") != null)
        {
            var showToastValue = DataStorageSingleton.Instance.Get("ShowToast") as string;
            if (showToastValue == "failed")
            {
                IsToastSuccessful = false;
                ToastMessage = Shared.Resources.Translations.Translations.BankAccountUpdateFailed;
            }
            else
            {
                IsToastSuccessful = true;
                if (showToastValue != null)
                {
                    ToastMessage = showToastValue;
                }
            }

            ShowToast.Invoke();
        }
    }

    /// <summary>
    /// We got all the results so we're splitting them into batches where we can navigate between them
    /// </summary>
    private void DivideAllAccountsIntoPages()
    {
        // Group the bank accounts into groups of whatever the page size is.
        SubLists = AllAccounts.Select((value, index) => new { value, index })
            .GroupBy(item => item.index / _pageSize, item => item.value)
            .ToDictionary(g => g.Key, g => g.ToList());
    }

    /// <summary>
    /// Gets the corresponding page of results
    /// </summary>
    /// <param name="page">The page we want to get</param>
    private void GetBankAccountsPage(int page, string searchQuery = null)
    {
        IsBusy = true;

        var results = new List<EnrollmentModel>();

        // Clear the previous results if any search query is submitted
        if (page == 0)
        {
            BankAccounts?.Clear();
            ShowNoResultsFound = false;
        }

        // We are searching for something so we need to get the results that match
        if (!string.IsNullOrEmpty(searchQuery))
        {
            try
            {
                if (AllAccounts == null)
                {
                    ShowNoResultsFound = true;
                    IsBusy = false;
                    return;
                }

                // The match is a case- and accent-insensitive substring test on ServiceName.
                var searchResults = AllAccounts.Where(item => item.ServiceName.ToLower().RemoveDiacritics().Contains(searchQuery.ToLower().RemoveDiacritics())).ToList();

                // Matches are rebuilt from AllAccounts on every call, including when loading the
                // next page. They are then split by _pageSize: 45 matches give keys 0, 1 and 2
                // holding 20, 20 and 5.
                SearchedAccounts = searchResults.Select((value, index) => new { value, index }).GroupBy(item => item.index / _pageSize, item => item.value).ToDictionary(g => g.Key, g => g.ToList()); ;

                if (SearchedAccounts != null && SearchedAccounts.Count > 0)
                {
                    ShowNoResultsFound = false;
                    // LoadNextPage uses this count to decide when to stop.
                    _totalPages = SearchedAccounts.Count;
                    if (SearchedAccounts.ContainsKey(page))
                    {
                        results = SearchedAccounts[page];
                    }
                    else
                    {
                        ShowNoResultsFound = true;
                    }
                }
                else
                {
                    ShowNoResultsFound = true;
                    _totalPages = 0;
                }
            }
            catch (Exception ex)
            {
                Logg.Log(ex.StackTrace);
                ShowNoResultsFound = true;
                _totalPages = 0;
            }
        }
        else // No search request, use the default/normal batching way of getting results.
        {
            try
            {
                // The default listing reads SubLists, which are built only once when accounts
                // load.
                if(SubLists != null && SubLists.ContainsKey(page))
                {
                    results = SubLists[page];
                    _totalPages = SubLists.Count;
                }
                else
                {
                    ShowNoResultsFound = true;
                    _totalPages = 0;
                }
            }
            catch (Exception)
            {
                ShowNoResultsFound = true;
                _totalPages = 0;
            }
        }

        // The requested page's items are added after those already shown. Page 0 starts from an empty list.
        BankAccounts = new ObservableCollection<EnrollmentModel>(BankAccounts.Concat(results));
        IsBusy = false;
    }

    [RelayCommand]
    private void SearchTextChanged(string text)
    {
        _searchText = text;

        // Resets paging so the next LoadNextPage continues within the new query's results.
        _nrPages = 0;
        _totalPages = 0;

        // Since we are searching for something now we reset the batching mechanism and go the 0 page to get the most relevant results.
        GetBankAccountsPage(0, text);
    }

    [RelayCommand]
    async Task ListItem_Clicked(BankModel model)
    {
        await _navigationService.GoBackAsync();
    }

    /// <summary>
    /// If there are results you can scroll past the first page load more results.
    /// </summary>
    [RelayCommand]
    public void LoadNextPage()
    {
        // All the pages have been gotten no need to continue this functionality
        if (_nrPages >= _totalPages - 1)
        {
            return;
        }

        _nrPages++;
        GetBankAccountsPage(_nrPages, _searchText);
    }
}
