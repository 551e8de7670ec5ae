/*
 * Keeps the signed-in user's powers in a list and shows them on a paged, filterable page, and
 * checks a single power by its code. OnAppearing first checks authentication, then loads powers
 * only if the stored role matches a context of the user. From the raw list, the filtered list is
 * rebuilt by section (granted or received), status filter or search text, and LoadMore pages it
 * into Powers five items at a time while CountByStatus refreshes the per-status counts. A code
 * typed in or returned by the QR scanner is looked up by ProcessVerifyCode, which opens the result
 * page or shows a not-found message. The "ShowVerify" flag in DataStorageSingleton is put when the
 * scanner opens and popped before other navigations.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.MPower.Enums;
using ZALREVIA.MPower.Models;
using ZALREVIA.MPower.Networking;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Localization;
using ZALREVIA.Shared.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Core;
using ZALREVIA.MPower.Helper;
using ZALREVIA.Payments.Helper;
using ZALREVIA.Payments.Network;
using ZALREVIA.Payments.Resources;
using ZALREVIA.Shared.Constants;
using ZALREVIA.Shared.Extensions;
using ZALREVIA.Shared.Resources.Translations;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;


namespace ZALREVIA.MPower.ViewModels
{

    public partial class EPowerMainViewModel : BaseViewModel, IQueryAttributable
    {
        /// <summary>
        /// The bound page of items. LoadMore appends to it and uses its Count as the paging offset,
        /// so it must be emptied before a new list is paged in.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<PowerModel> _powers = new();

        /// <summary>
        /// True in normal mode and false while a search query is active. Back uses it to choose
        /// between leaving search and leaving the page.
        /// </summary>
        [ObservableProperty] private bool showAllPageViews;


        [ObservableProperty] private bool showVerifyPopup;
        [ObservableProperty] private bool showNoVerifyResults;

        [ObservableProperty] private bool verifyButtonEnabled;

        [ObservableProperty] private bool showNoResults;

        /// <summary>
        /// Holds the not-found message built by NoVerifyResults from the code split into groups of
        /// four characters.
        /// </summary>
        [ObservableProperty] private string codeNotFoundText;

        /// <summary>
        /// The top margin is 20 in normal mode and 0 in search mode. ClearSearchState and
        /// SearchTextChanged switch between the two.
        /// </summary>
        [ObservableProperty] private Thickness marginOfSearchView = new Thickness(12, 20, 12, 0);

        /// <summary>
        /// This and the four count properties below are set by CountByStatus to a suffix such as "
        /// (3)", or to an empty string when the count is zero.
        /// </summary>
        [ObservableProperty] string validPowers ;

        [ObservableProperty] string invalidPowers ;

        [ObservableProperty] string onHoldPowers ;

        [ObservableProperty] string sketchPowers ;

        [ObservableProperty] string totalPowers ;

        /// <summary>
        /// Holds the last non-empty verify entry. VerifyButtonTapped reads it, so an entry that is
        /// later cleared leaves the previous code here.
        /// </summary>
        private string _powerCode;
        /// <summary>
        /// These callbacks are assigned by the page. SelectFilter, ClearSearch and the two
        /// bottom-sheet actions are invoked without a null check, so they must be set before the
        /// matching commands run.
        /// </summary>
        public Action<PowerStatus> SelectFilter;
        public Action ClearSearch;
        public Action ClearVerifyEntry;
        public Func<Task> OpenAuthBottomSheetAction;
        public Func<Task> CloseAuthBottomSheetAction;
        
        private readonly MainMPowerService _service = new();
        private readonly INavigationService _navigationService;
        private readonly IAuthenticationService _authenticationService;
        private readonly IQrService _qrService;
        /// <summary>
        /// The section shown. Every filter and search also matches on RelativeState against this
        /// value.
        /// </summary>
        private ExtendedPowerType _currentPowerType = ExtendedPowerType.Granted;
        private string _searchQuery = "";
        
        /// <summary>
        /// The full list from the last GetMyPowers call. The filtered list is always rebuilt from
        /// it and never changes it.
        /// </summary>
        private List<Power> _rawPowersList = new List<Power>();
        /// <summary>
        /// The subset that LoadMore pages from. SwitchPowerType, ApplyFilter and SearchTextChanged
        /// each replace it.
        /// </summary>
        private List<Power> _filteredPowersList = new List<Power>();

        public EPowerMainViewModel(
            INavigationService navigationService,
            IQrService qrService,
            IServiceScopeFactory scopeFactory,
            IAuthenticationService authenticationService)
        {
            // Start state: the verify popup and normal page views are shown and the not-found
            // message is hidden.
            _navigationService = navigationService;
            ShowVerifyPopup = true;
            ShowNoVerifyResults = false;
            ShowAllPageViews = true;
            _qrService = qrService;

            // The scope is disposed at once, and the authentication service stored is the one
            // passed into the constructor.
            using (var scope = scopeFactory.CreateScope())
            {
                _authenticationService = authenticationService;
            }
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // The scanner returns its text under "resultScanner". Clearing the query afterwards
            // stops the same result from being processed again if attributes are applied a second
            // time.
            if (query.TryGetValue("resultScanner", out var resultScanner))
            {
                Process((string)resultScanner);
                query.Clear();
            }
        }

        public async Task OnAppearing()
        {
            // An unauthenticated user only sees the auth bottom sheet, and nothing is loaded.
            // Authenticate calls OnAppearing again after a successful sign-in.
            var isAuthenticated = await _authenticationService.IsAuthenticated();
            if (!isAuthenticated)
            {
                await OpenAuthBottomSheetAction.Invoke();
            }
            else
            {
                var result = await _service.GetMyPowerData();

                // The role is read from "selected_role" and falls back to "nameIdentifier". It
                // must equal the Idnp or Idn of a user context before powers are fetched.
                string role = await SecureStorage.GetAsync("selected_role");
                if (string.IsNullOrEmpty(role)) role = await SecureStorage.GetAsync("nameIdentifier");
                
                bool hasAccess = false;
                if (result != null && result.data != null)
                {
                    // result.data maps to the root MyPowerModel 
                    var rootModel = result.data;
                    
                    var matchedContext = rootModel.User.Contexts.Find(ctx => ctx.Idnp.Equals(role) || ctx.Idn.Equals(role));
                    if (matchedContext != null)
                    {
                        hasAccess = true;
                    }
                }

                // If the data is missing or no context matches, the method returns before IsBusy
                // is set and the existing lists are left as they are.
                if (!hasAccess)
                {
                    return;
                }

                IsBusy = true;
                var powers = await _service.GetMyPowers(); 
                _rawPowersList = powers.data;
                // Both collections are emptied, so the count check below always passes and
                // SwitchPowerType pages the current section in from offset zero.
                _filteredPowersList.Clear();
                Powers.Clear();
                if (_filteredPowersList.Count == 0)
                {
                    ShowAllPageViews = true;
                    SwitchPowerType(_currentPowerType);
                }

                IsBusy = false;
            }
        }

        /// <summary>
        /// Counts the items of the given list per status and formats each count. Example: two Valid
        /// and one Draft give TotalPowers " (3)", ValidPowers " (2)", SketchPowers " (1)", and ""
        /// for the others. Items with status All add only to the total.
        /// </summary>
        void CountByStatus(List<Power> powerModels)
        {
            int totalPowersCounter = 0;
            int invalidPowersCounter = 0;
            int validPowersCounter = 0;
            int onHoldPowersCounter = 0;
            int sketchPowersCounter = 0;

            foreach (var powerModel in powerModels)
            {
                totalPowersCounter++;

                switch (powerModel.FilterStatus)
                {
                    case PowerStatus.Invalid:
                        invalidPowersCounter++;
                        break;
                    case PowerStatus.Valid:
                        validPowersCounter++;
                        break;
                    case PowerStatus.OnHold:
                        onHoldPowersCounter++;
                        break;
                    case PowerStatus.Draft:
                        sketchPowersCounter++;
                        break;
                    case PowerStatus.All:
                        break;
                }
            }

            TotalPowers = totalPowersCounter > 0 ? $" ({totalPowersCounter})" : "";
            ValidPowers = validPowersCounter > 0 ? $" ({validPowersCounter})" : "";
            InvalidPowers = invalidPowersCounter > 0 ? $" ({invalidPowersCounter})" : "";
            OnHoldPowers = onHoldPowersCounter > 0 ? $" ({onHoldPowersCounter})" : "";
            SketchPowers = sketchPowersCounter > 0 ? $" ({sketchPowersCounter})" : "";
        }

        /// <summary>
        /// An empty result makes a call to NoVerifyResults without a code, which returns without
        /// showing anything. Otherwise the text after "code=" is taken as the code to verify.
        /// </summary>
        private void Process(string qrData)
        {
            if (string.IsNullOrEmpty(qrData))
            {
                NoVerifyResults();
                return;
            }

            string code;

            var index = qrData.IndexOf("code=", StringComparison.InvariantCulture) + "code=".Length;
            code = qrData.Substring(index, qrData.Length - index);
            ProcessVerifyCode(code);
        }

        /// <summary>
        /// Leaves search mode through the page's ClearSearch callback and restores normal views and
        /// margin. Passing false keeps the current list, which ItemSelected does before it
        /// navigates away.
        /// </summary>
        private void ClearSearchState(bool updateList = true)
        {
            ClearSearch.Invoke();
            if (updateList)
            {
                SwitchPowerType(_currentPowerType);
            }

            ShowAllPageViews = true;
            MarginOfSearchView = new Thickness(12, 20, 12, 0);
        }

        /// <summary>
        /// Looks the code up through the service. Any payload that has Authorization opens
        /// VerifyResultPage with that payload. A missing or incomplete result shows the not-found
        /// message for this code. The verify entry is cleared in both cases.
        /// </summary>
        async Task ProcessVerifyCode(string code)
        {
            IsBusy = true;

            var result = await _service.GetPowerByCode(code);

            ClearVerifyEntry?.Invoke();

            var data = result?.data.Data;

            if (data != null && data.Authorization != null)
            {
                var parameters = new Dictionary<string, object>
                {
                    { "PowerModel", result.data.Data },
                };
                // The scanner flag is popped before navigating, as on the other routes that leave
                // this page.
                DataStorageSingleton.Instance.Pop("ShowVerify");
                await _navigationService.GoToAsync("VerifyResultPage", parameters);
            }
            else
            {
                NoVerifyResults(code);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Rebuilds the filtered list for one section, appends its next page and refreshes the
        /// counts. It does not empty Powers, so callers clear it first, or paging starts after the
        /// items already shown.
        /// </summary>
        private void SwitchPowerType(ExtendedPowerType type)
        {
            var listResult = _rawPowersList.Where(power => power.StateData.RelativeState == type).ToList();

            _filteredPowersList = listResult;

            LoadMore();

            CountByStatus(_filteredPowersList);
        }

        /// <summary>
        /// Resets the status filter to All, and this also empties Powers through ApplyFilter.
        /// </summary>
        private void ResetFilters()
        {
            ApplyFilter(PowerStatus.All);
        }

        /// <summary>
        /// Replaces Powers with an empty collection, tells the page which filter to mark, and keeps
        /// items of the current section whose status matches, or all of them for All. It loads
        /// nothing itself, so callers follow it with LoadMore.
        /// </summary>
        private void ApplyFilter(PowerStatus filter)
        {
            Powers = new ObservableCollection<PowerModel>();
            SelectFilter.Invoke(filter);
            _filteredPowersList = _rawPowersList.Where(power =>
                power.StateData.RelativeState == _currentPowerType && (power.FilterStatus == filter || filter == PowerStatus.All)).ToList();
        }


        /// <summary>
        /// The button is enabled only while the entry has text, but only non-empty text overwrites
        /// the stored code.
        /// </summary>
        public void VerifyTextChanged(string code)
        {
            if (!string.IsNullOrEmpty(code))
            {
                _powerCode = code;
            }

            VerifyButtonEnabled = !string.IsNullOrEmpty(code);
        }

        /// <summary>
        /// Splits the code into groups of four for display. Example: "ABCD1234EF" gives "ABCD
        /// 1234", because 10 / 4 = 2 groups and the two leftover characters are not shown. It then
        /// swaps the verify popup for the not-found view.
        /// </summary>
        void NoVerifyResults(string code = null)
        {
            if (code == null) return;
            var textResult = string.Join(" ", !string.IsNullOrEmpty(code)
                ? Enumerable.Range(0, code.Length / 4).Select(i => code.Substring(i * 4, 4))
                : Enumerable.Range(0, _powerCode.Length / 4).Select(i => _powerCode.Substring(i * 4, 4)));
            CodeNotFoundText = $"{Translations.TheCode} {textResult} {Translations.CodeNotFound}";
            ShowVerifyPopup = false;
            ShowNoVerifyResults = true;
        }

        /// <summary>
        /// Appends up to five more items from the filtered list, starting at the current size of
        /// Powers. Example: with 12 filtered items and 10 shown, it adds the last 2, and a further
        /// call adds nothing.
        /// </summary>
        [RelayCommand]
        void LoadMore()
        {
            if (_filteredPowersList.Count == 0)
                return;

            var startIndex = Powers.Count;
            var nextItems = _filteredPowersList.Skip(startIndex).Take(5).ToList();
            if (nextItems.Count == 0)
                return;

            IsBusy = true;
            foreach (var power in nextItems)
            {
                try
                {
                    // Missing authorizing names become "Unknown", and missing validity dates
                    // become today. Received items are marked Receiving, all others Giving.
                    var model = new PowerModel
                    {
                        Id = power.Id,
                        AuthorizedName = power.AuthorizedName,
                        AuthorizationTypeName = power.AuthorizationTypeName.RemoveSpaceFromStart(),
                        AuthorizingContextName = power.AuthorizingContextName ?? "Unknown",
                        AuthorizingName = power.AuthorizingName ?? "Unknown",
                        AuthorizingContextIdn = power.AuthorizingContextIdn,
                        AuthorizedIdn = power.AuthorizedIdn,
                        Code = power.Code,
                        Status = power.FilterStatus,
                        ServiceProviderName = power.ServiceProviderName.RemoveSpaceFromStart(),
                        ActualValidFrom = power.ActualValidFrom != null ? power.ActualValidFrom : DateTime.Today,
                        ActualValidTo = power.ActualValidTo != null ? power.ActualValidTo : DateTime.Today,
                        CanRevoke = power.CanRevoke,
                        CanSuspend = power.CanSuspend,
                        ReceivingInitials = power.GetInitials,
                        GivingInitials = power.AuthorizingName.IsNotNullOrEmpty() ? string.Join("",
                            power.AuthorizingName.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => s[0])) : "",
                        Type = power.StateData.RelativeState == ExtendedPowerType.Received
                            ? PowerType.Receiving
                            : PowerType.Giving,
                    };

                    // Initials and DisplayName show the other party: the authorized person for a
                    // Giving item and the authorizing person otherwise. GivingInitials takes the
                    // first letter of each word, so "Ana Maria Pop" gives "AMP".
                    model.Initials = model.Type == PowerType.Giving ? model.ReceivingInitials : model.GivingInitials;

                    model.DisplayName = model.Type == PowerType.Giving ? power.AuthorizedName ?? "Unknown" : power.AuthorizingName ?? "Unknown";
                    // If building a model throws, that item is left out and the loop moves on to
                    // the next item.
                    Powers.Add(model);
                }catch(Exception e){}
            }

            IsBusy = false;
        }

        [RelayCommand]
        private async Task Authenticate()
        {
            // The bottom sheet is closed whatever the outcome. Only on success is the user sent to
            // PIN registration when no PIN hash is stored, and the data is then reloaded.
            var (status, errorMessage) = await _authenticationService.Authenticate();
            await CloseAuthBottomSheetAction.Invoke();

            if (status)
            {
                var pinHash = await SecureStorage.GetAsync("pinHash");
                if (pinHash == null || pinHash == "")
                {
                    await _navigationService.GoToAsync("//RegisterPinPage",true);
                }

                OnAppearing();
            }
        }

        /// <summary>
        /// Hides the not-found view and shows the verify popup again.
        /// </summary>
        [RelayCommand]
        private void TryAgain()
        {
            ShowNoVerifyResults = false;
            ShowVerifyPopup = true;
        }

        [RelayCommand]
        private void VerifyButtonTapped()
        {
            // Spaces are removed before the lookup, so a code typed in groups of four is sent as
            // one string.
            ProcessVerifyCode(_powerCode.Replace(" ", ""));
        }

        [RelayCommand]
        private async Task AddEmpowerment()
        {
            DataStorageSingleton.Instance.Pop("ShowVerify");
            await _navigationService.GoToAsync("NewPowerPage",true);
        }


        /// <summary>
        /// Resetting the filter first empties Powers. SwitchPowerType then replaces the list
        /// ResetFilters built with the full list of the new section.
        /// </summary>
        [RelayCommand]
        private void FirstSectionSelected()
        {
            ResetFilters();
            _currentPowerType = ExtendedPowerType.Granted;
            SwitchPowerType(ExtendedPowerType.Granted);
        }


        [RelayCommand]
        async Task ScanQrCode()
        {
            await _qrService.OpenScanner("EPowerMainPage", false);
            DataStorageSingleton.Instance.Put("ShowVerify", true);
        }

        [RelayCommand]
        void SecondSectionSelected()
        {
            ResetFilters();

            _currentPowerType = ExtendedPowerType.Received;
            SwitchPowerType(ExtendedPowerType.Received);
        }

        /// <summary>
        /// Shows the whole current section again: ResetFilters empties Powers and rebuilds the
        /// list, and LoadMore adds its first page.
        /// </summary>
        [RelayCommand]
        void AllSelected(bool isSelected)
        {
            ResetFilters();
            LoadMore();
        }

        /// <summary>
        /// The route depends on status: on-hold items open their own page with the model, drafts
        /// open the draft page with only their id, and all other items open the details page with
        /// the model.
        /// </summary>
        [RelayCommand]
        private async Task ItemSelected(PowerModel model)
        {
            var parameters = new Dictionary<string, object>
            {
                { "PowerModel", model },
            };

            DataStorageSingleton.Instance.Pop("ShowVerify");
            ClearSearchState(false);

            switch (model.Status)
            {
                case PowerStatus.OnHold:

                    await _navigationService.GoToAsync("OnHoldEmpowermentPage", parameters);
                    break;

                case PowerStatus.Draft:
                    Dictionary<string, object> routeParams = new Dictionary<string, object>
                    {
                        { "DraftId", model.Id }
                    };
                    await _navigationService.GoToAsync("PowerDraftPage", routeParams);
                    break;
                default: await _navigationService.GoToAsync("EPowerDetailsPage", parameters);
                    break;
            }
        }

        /// <summary>
        /// ApplyFilter empties Powers, so LoadMore here fills the first page of the new filter.
        /// </summary>
        [RelayCommand]
        void FilterSelected(PowerStatus filter)
        {
            ApplyFilter(filter);
            LoadMore();
        }


        [RelayCommand]
        private async Task ListTapped()
        {
            DataStorageSingleton.Instance.Pop("ShowVerify");
            await _navigationService.GoToAsync("TypesOfPowersPage",true);
        }

        /// <summary>
        /// A repeated query does nothing. Non-empty text enters search mode and matches
        /// AuthorizationTypeName within the current section, ignoring case and diacritics. Empty
        /// text brings back the unfiltered section. Either way, the counts and the first page are
        /// then rebuilt from the resulting list.
        /// </summary>
        [RelayCommand]
        void SearchTextChanged(string searchQuery)
        {
            if (_searchQuery == searchQuery)
                return;
            if (!string.IsNullOrEmpty(searchQuery))
            {
                MarginOfSearchView = new Thickness(12, 0, 12, 0);
                ShowAllPageViews = false;
                _filteredPowersList = _rawPowersList.Where(item => item.AuthorizationTypeName.ToLower().RemoveDiacritics()
                    .Contains(searchQuery.ToLower().RemoveDiacritics()) && item.StateData.RelativeState == _currentPowerType).ToList();
            }
            else
            {
                ResetFilters();
                CountByStatus(_filteredPowersList);
                Powers = new ObservableCollection<PowerModel>();
                LoadMore();
            }

            // The query is stored only after it has been applied, so the early-return check
            // compares against the last query that was applied.
            ShowNoResults = _filteredPowersList.Count == 0;
            _searchQuery = searchQuery;
            CountByStatus(_filteredPowersList);
            Powers = new ObservableCollection<PowerModel>();

            LoadMore();
        }


        /// <summary>
        /// The 250 ms delay runs before any state changes. In search mode, Back clears the search
        /// and reloads the section. Otherwise it pops the scanner flag and goes to the dashboard
        /// route.
        /// </summary>
        [RelayCommand]
        private async Task Back()
        {
            await Task.Delay(250);
            ShowNoResults = false;
            if (!ShowAllPageViews)
            {
                Powers = new ObservableCollection<PowerModel>();
                ClearSearchState();
                CountByStatus(_filteredPowersList);
            }
            else
            {
                DataStorageSingleton.Instance.Pop("ShowVerify");
                await _navigationService.GoToAsync("//DashboardPage", false);
            }
        }

        /// <summary>
        /// Navigates back through the navigation service and changes no page state.
        /// </summary>
        [RelayCommand]
        public async Task Close()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
