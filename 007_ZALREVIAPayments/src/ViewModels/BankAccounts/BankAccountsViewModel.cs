/*
 * View model for a bank account list screen that loads enrollments from BankAccountService 20 at a
 * time and appends each page to an observable collection the view binds to. Reset starts the
 * screen over: it turns any message stored under "ShowToast" in DataStorageSingleton into a toast,
 * clears the list and fetches page 1. Paging state in _currentPage and _totalPages decides whether
 * the show-more button appears. The navigation commands pop "ShowToast" before leaving the screen.
 * The view must assign the three Action delegates before Reset or the sheet commands run, because
 * they are invoked without null checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models;
using ZALREVIA.Shared.Networking.Models.Common;
using ZALREVIA.Payments.Models.Requests;
using ZALREVIA.Payments.Network;
using ZALREVIA.Payments.Network.Base;
using ZALREVIA.Payments.Validations;
using ZALREVIA.Shared.Interfaces;
using Translations = ZALREVIA.Shared.Resources.Translations.Translations;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Payments.Enums;

namespace ZALREVIA.Payments.ViewModels.BankAccounts;

public partial class BankAccountsViewModel : BaseViewModel
{
    /// <summary>
    /// Reset sets these two just before it invokes ShowToast, so the view reads them when it shows
    /// the toast.
    /// </summary>
    [ObservableProperty]
    private bool _isToastSuccessful;
    [ObservableProperty]
    private string _toastMessage;
    public Action OpenBottomSheet;
    public Action CloseBottomSheet;
    public Action ShowToast;
    [ObservableProperty]
    private string _lastDateUpdateList = "";
    [ObservableProperty]
    private bool _showSearch = true;
    [ObservableProperty]
    private string _noAccountsMessage = Translations.AccountsReceivingPaymentsPlaceholder;
    [ObservableProperty]
    private ObservableCollection<EnrollmentModel> _enrollmentsList = new ObservableCollection<EnrollmentModel>();
    [ObservableProperty]
    private bool _showEmptyListPlaceholder;
    [ObservableProperty]
    private bool _showMoreButton;

    /// <summary>
    /// Created here rather than injected, unlike the navigation service.
    /// </summary>
    BankAccountService _service = new BankAccountService();

    private readonly INavigationService _navigationService;

    /// <summary>
    /// Pages are numbered from 1. _totalPages holds the count from the most recent response.
    /// </summary>
    private int _currentPage = 1;
    private int _totalPages;

    public BankAccountsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
        LastDateUpdateList = DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture);

    }

    public void Reset()
    {

        // A stored value of "failed" shows the failure translation. Any other string is shown as a
        // success message. For example, "Saved" gives a success toast that says "Saved".
        if (DataStorageSingleton.Instance.Get("ShowToast") is not null)
        {
            string message = DataStorageSingleton.Instance.Get("ShowToast") as string;
            if (message == "failed")
            {
                IsToastSuccessful = false;
                ToastMessage = Translations.BankAccountUpdateFailed;
            }
            else
            {
                IsToastSuccessful = true;
                ToastMessage = message;
            }
            ShowToast();
        }
        // The list is cleared before refetching so that page 1 is not appended twice.
        if (EnrollmentsList is not null)
        {
            EnrollmentsList.Clear();
        }

        ShowMoreButton = false;
        IsBusy = false;
        _currentPage = 1;
        _totalPages= 0;
        FetchEnrollmentsPage(1);
    }


    private async Task FetchEnrollmentsPage(int page)
    {
        _currentPage = page;


        IsBusy = true;
        ShowMoreButton = false;
        // Requests page _currentPage with a page size of 20.
        var result = await _service.GetEnrollments(_currentPage, 20);
        // If the response or its data is null, the list stays unchanged and only the busy and
        // show-more flags are updated.
        if (result != null && result.data != null)
        {

            await _service.SearchBank();
            // When TotalRecords is 0, the placeholder is shown and search is hidden, and the else
            // branch does the reverse.
            if (result.data.TotalRecords == 0)
            {
                ShowEmptyListPlaceholder = true;
                ShowSearch = false;
            }
            else
            {
                ShowEmptyListPlaceholder = false;
                ShowSearch = true;
            }

            if(result.data.TotalRecords == 0)
            {
                NoAccountsMessage = Translations.EmptyBankAccountsMessage;

            }
            _totalPages = result.data.TotalPages;
            // Records are sorted newest first only within this page, so the order across pages
            // follows the order in which pages are fetched.
            var list = result.data.Data.OrderByDescending(obj => obj.RecordDate).ToList();

            // Each fetched page is appended to the existing list.
            foreach (var item in list)
            {
                EnrollmentsList.Add(item);
            }

        }
        IsBusy = false;

        // After a 500 ms delay the button shows only while more pages remain. For example, page 2
        // of 3 shows it and page 3 of 3 hides it.
        await Task.Delay(500).ContinueWith(t => ShowMoreButton = _currentPage < _totalPages);
        return;

    }


    [RelayCommand]
    public void LoadNextPage()
    {
        // Pre-increment moves the page forward before the fetch, so page 1 becomes a request for
        // page 2.
        FetchEnrollmentsPage(++_currentPage);
        return;
    }


    [RelayCommand]
    public async Task ItemSelected(EnrollmentModel model)
    {
        // The details page receives the tapped enrollment under the key "model".
        Dictionary<string, object> navigationData = new()
        {
            { "model", model },
        };

        DataStorageSingleton.Instance.Pop("ShowToast");
        await _navigationService.GoToAsync("BankAccountsDetailsPage", navigationData);
    }


    [RelayCommand]
    public async Task Back()
    {
        DataStorageSingleton.Instance.Pop("ShowToast");
        await _navigationService.GoBackAsync();
    }

    [RelayCommand]
    public async Task SalaryClicked()
    {
        // The sheet is closed before navigating. AccountType tells the edit page which kind of
        // account to add.
        CloseBottomSheet();
        Dictionary<string, object> navigationData = new()
        {
            { "AccountType", AccountType.SalaryBankAccount },
        };
        DataStorageSingleton.Instance.Pop("ShowToast");
        await _navigationService.GoToAsync("BankAccountEditOrAddPage", navigationData);
    }


    [RelayCommand]
    public async Task SocialClicked()
    {
        CloseBottomSheet();
        Dictionary<string, object> navigationData = new()
        {
            { "AccountType", AccountType.SocialBankAccount },
        };
        DataStorageSingleton.Instance.Pop("ShowToast");
        await _navigationService.GoToAsync("BankAccountEditOrAddPage", navigationData);
    }


    [RelayCommand]
    public async Task GoToSearch()
    {
        DataStorageSingleton.Instance.Pop("ShowToast");
        await _navigationService.GoToAsync("SearchBankAccountsPage");
    }

    [RelayCommand]
    public void AddButtonClicked()
    {

        // SalaryClicked and SocialClicked close this sheet again before they navigate.
        OpenBottomSheet();
    }
}
