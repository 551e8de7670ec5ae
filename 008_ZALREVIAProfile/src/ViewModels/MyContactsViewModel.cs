/*
 * Loads the user's contacts from the contacts API service and sorts them into a phone collection
 * and an email collection by contact type. It then sets visibility flags for each list and for an
 * empty label. The page calls InitializeData, which waits for the load to finish and only then
 * sizes each CollectionView to its item count times its row height. Two commands open an external
 * web page in the browser and go back one page.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Profile.ViewModels;

public partial class MyContactsViewModel : BaseViewModel
{
    #region Variables
    
    private INavigationService? _navigationService;
    /// <summary>
    /// Created in the constructor rather than injected; every load goes through this one instance.
    /// </summary>
    private readonly ContactsAPIService _service;
    
    /// <summary>
    /// Both collections are created once in the constructor and later cleared and refilled, so
    /// bound views keep the same instance.
    /// </summary>
    [ObservableProperty] public ObservableCollection<MyContact> phoneList;
    [ObservableProperty] public ObservableCollection<MyContact> emailList;
    
    [ObservableProperty] private bool showPhoneList;
    [ObservableProperty] private bool showEmailList;
    [ObservableProperty] private bool showEmptyLabel;
    /// <summary>
    /// True only while ApplyQueryAttributes is awaiting and sorting the response.
    /// </summary>
    [ObservableProperty] public bool isRequestOngoing;

    #endregion

    public MyContactsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
        _service = new ContactsAPIService();
        
        PhoneList = new ObservableCollection<MyContact>();
        EmailList = new ObservableCollection<MyContact>();
    }
    
    /// <summary>
    /// Called by the page once built: loads the contacts, then sizes each list to its rows, as the
    /// lists sit inside a scroll view.
    /// </summary>
    public async void InitializeData(CollectionView phoneView, int phoneRowHeight, CollectionView emailView, int emailRowHeight)
    {
        await ApplyQueryAttributes();
        // For example, 3 phones at a row height of 60 gives 180; an empty list gives 0.
        phoneView.HeightRequest = PhoneList.Count * phoneRowHeight;
        emailView.HeightRequest = EmailList.Count * emailRowHeight;
    }

    public async Task ApplyQueryAttributes()
    {
        ShowEmptyLabel = false;
        IsRequestOngoing = true;
        
        var response = await _service.GetMyContacts();
        
        // A null response, null data or an empty list leaves both collections as they were, so the
        // flags below reflect the previous load.
        if (response != null && response.data != null && response.data.Count > 0)
        {
            PhoneList.Clear();
            EmailList.Clear();

            foreach (var item in response.data)
            {
                // Matching is exact and case-sensitive; entries of any other type are dropped.
                switch (item.ContactType)
                {
                    case "Email":
                        EmailList.Add(item);
                        break;
                    case "Telephone":
                        PhoneList.Add(item);
                        break;
                }
            }
        }

        ShowPhoneList = PhoneList.Count > 0;
        ShowEmailList = EmailList.Count > 0;
        // The empty label shows only when neither list has an entry.
        ShowEmptyLabel = !ShowPhoneList && !ShowEmailList;

        IsRequestOngoing = false;
    }
    
    #region Action Methods
    
    [RelayCommand]
    private async Task OpenMNotify()
    {
        await Browser.OpenAsync(
            "https://mnotify.gov.md/#/ro/profile/recipient",
            BrowserLaunchMode.SystemPreferred
        );
    }

    [RelayCommand]
    private async Task Close()
    {
        await _navigationService.GoBackAsync(1);
    }

    #endregion
}
