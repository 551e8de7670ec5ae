/*
 * Shows a searchable list of salary providers in pages of 20 and returns the picked one to the
 * previous page. The constructor loads the full list on a background task, splits it into pages
 * and then shows page 0 on the main thread. Page 0 replaces the visible collection and later pages
 * are appended to it. A search filters the full list and pages the matches the same way, and
 * LoadNextPage walks the counters that a new search resets.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.ApplicationModel;
using System.Collections.ObjectModel;

namespace ZALREVIA.Payments.ViewModels.BankAccounts
{
    public partial class SalaryProvidersViewModel : BaseViewModel
    {
        /// <summary>
        /// Pages hold 20 items; _nrPages is the next page index LoadNextPage will request, and
        /// _totalPages is the page count of the current listing or search.
        /// </summary>
        BankAccountService _service = new BankAccountService();
        private readonly INavigationService _navigationService;
        private int _pageSize = 20;
        private int _nrPages = 1;
        private int _totalPages = 0;
        private string _searchText = "";

        List<SalaryProviderModel> AllProviders = new List<SalaryProviderModel>();
        [ObservableProperty] ObservableCollection<SalaryProviderModel> salaryProviders = new ObservableCollection<SalaryProviderModel>();
        [ObservableProperty] Dictionary<int, List<SalaryProviderModel>> searchedProviders;
        [ObservableProperty] Dictionary<int, List<SalaryProviderModel>> subLists;
        [ObservableProperty] bool showNoResultsFound;

        public SalaryProvidersViewModel(INavigationService navigation)
        {
            _navigationService = navigation;

            Task.Run(async () =>
            {
                await GetAllSalaryProviders();
            });
        }
        private async Task GetAllSalaryProviders()
        {
            IsBusy = true;

            var data = await _service.GetSalaryProviders();

            // If the response or its data is null, AllProviders keeps its earlier list, which
            // starts empty, so no pages are built.
            if (data?.data != null)
            {
                AllProviders = data.data;
            }

            DivideAllProvidersIntoPages();
            IsBusy = false;
            // Changes to the ObservableCollection raise change notifications, so the first page is
            // filled on the main thread, not on the background task.
            MainThread.BeginInvokeOnMainThread(() => GetSalaryProvidersPage(0));
        }

        void DivideAllProvidersIntoPages()
        {
            // Items are keyed by index / _pageSize; for 45 providers the keys are 0 for items 0 to
            // 19, 1 for 20 to 39 and 2 for 40 to 44.
            SubLists = AllProviders
                       .Select((value, index) => new { value, index })
                       .GroupBy(item => item.index / _pageSize)
                       .ToDictionary(g => g.Key, g => g.Select(item => item.value).ToList());
        }

        [RelayCommand]
        public async Task Back() => await _navigationService.GoBackAsync(1, true);
        private void GetSalaryProvidersPage(int page, string searchQuery = null)
        {
            IsBusy = true;

            List<SalaryProviderModel> providers = new List<SalaryProviderModel>();

            // Page 0 starts a fresh listing or search and clears what is shown; any other page is
            // appended below the rows already present.
            if(page == 0)
            {
                if (SalaryProviders != null )
                {
                    SalaryProviders.Clear();
                }
                ShowNoResultsFound = false;
            }

            if (string.IsNullOrEmpty(searchQuery))
            {
                providers = SubLists != null && SubLists.TryGetValue(page, out var pageList) ? pageList : new List<SalaryProviderModel>();
                _totalPages = SubLists?.Count ?? 0;
            }
            else
            {
                try
                {
                    // Lower-casing both sides makes this a case-insensitive substring match on
                    // Name.
                    var searchProducts = AllProviders.Where(item => item.Name.ToLower().Contains(searchQuery.ToLower())).ToList();
                    SearchedProviders = searchProducts
                      .Select((value, index) => new { value, index })
                      .GroupBy(item => item.index / _pageSize)
                      .ToDictionary(g => g.Key, g => g.Select(item => item.value).ToList());

                    // ToDictionary never returns null, so this branch always runs; with no matches
                    // the dictionary is empty and indexing page throws, which lands in the catch
                    // and shows the no-results state.
                    if (SearchedProviders != null)
                    {
                        ShowNoResultsFound = false;
                        _totalPages = SearchedProviders.Count();
                        providers = SearchedProviders[page];
                    }
                }
                catch (Exception e)
                {
                    Logg.Log(e.StackTrace);
                    ShowNoResultsFound = true;
                    _totalPages = 0;
                }
            }

            if (providers.Any())
            {
                foreach (var listItem in providers)
                {
                    SalaryProviders.Add(listItem);
                }
            }

            IsBusy = false;
        }
        [RelayCommand]
        public void SearchTextChanged(string text)
        {
            _searchText = text;
            // Page 0 is loaded right here, so the next LoadNextPage call asks for page 1 of the
            // new search.
            _nrPages = 1;
            _totalPages = 0;
            GetSalaryProvidersPage(0, text);
        }
        [RelayCommand]
        public async Task ListItem_Clicked(SalaryProviderModel model)
        {
            // The selection is handed back through the shared store under the key "SalaryProvider"
            // before the page closes.
            DataStorageSingleton.Instance.Put("SalaryProvider", model);
            await _navigationService.GoBackAsync(1, true);
        }
        /// <summary>
        /// Pages are requested in order; the post-increment passes the current index, then advances
        /// it, so page 1 is requested first (page 0 comes with the listing) and requests stop once
        /// every page has been appended.
        /// </summary>
        public void LoadNextPage()
        {
            // With _totalPages at 3, two calls load pages 1 and 2; after that _nrPages is 3 and
            // further calls do nothing.
            if (_nrPages < _totalPages)
                GetSalaryProvidersPage(_nrPages++, _searchText);
        }
    }
}
