/*
 * Collects the details needed to book an ASP service and submits the booking. The page sets the
 * public completion flags and UserInfo fields, then calls CheckEnabledButton to enable booking;
 * GetContactsInfo can prefill email and phone from the user's stored contacts and mark them done.
 * MakeAppointment sends UserInfo and the selected service, then either moves to the confirmation
 * page with the user, booking reference and returned appointment, or reports the API error through
 * ShowSnackMessage.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.EAppointments.Model;
using ZALREVIA.EAppointments.Model.Asp;
using ZALREVIA.EAppointments.Services;
using ZALREVIA.EAppointments.Services.MockServices;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using System.Text.Json;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Models.API.BackendInfo;

namespace ZALREVIA.EAppointments.ViewModels.Asp;

public partial class AspCompleteUserDataViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;
    private ContactsAPIService _serviceContacts;
    private readonly AspApiService _service;

    [ObservableProperty]
    AspService model;

    [ObservableProperty]
    bool makeAppointmentEnabled;

    [ObservableProperty]
    bool requestIsOngoing;

    /// <summary>
    /// Set from the page; CheckEnabledButton enables booking only when all five are true.
    /// </summary>
    public bool NameCompleted;
    public bool IdnpCompleted;
    public bool DateBirth;
    public bool PhoneCompleted;
    public bool EmailCompleted;

    public UserDataModel UserInfo;

    public string? phonePrecompleted;
    public string? emailPrecompleted;

    /// <summary>
    /// Called with false and the error text when a failed booking carries an error, so it must be
    /// assigned before MakeAppointment can fail that way.
    /// </summary>
    public Action<bool, string> ShowSnackMessage;

    public AspCompleteUserDataViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;

        _serviceContacts = new ContactsAPIService();
        _service = new AspApiService();

        UserInfo = new UserDataModel();
    }

    public async Task GetContactsInfo()
    {
        var response = await _serviceContacts.GetMyContacts();

        if (response != null && response.data != null && response.data.Count > 0)
        {
            // Uses the first contact whose type is exactly "Email"; an empty value is still stored
            // in emailPrecompleted but neither fills UserInfo nor marks the field done.
            var emailContact = response.data.Where(obj => obj.ContactType.Equals("Email")).ToList().FirstOrDefault();

            if (emailContact != null)
            {
                emailPrecompleted = emailContact.Contact;
                if (!string.IsNullOrEmpty(emailPrecompleted))
                {
                    UserInfo.Email = emailPrecompleted;
                    EmailCompleted = true;
                }
            }

            // The same rule applies to the first "Telephone" contact.
            var phoneContact = response.data.Where(obj => obj.ContactType.Equals("Telephone")).ToList().FirstOrDefault();
            if (phoneContact != null)
            {
                phonePrecompleted = phoneContact.Contact;
                if (!string.IsNullOrEmpty(phonePrecompleted))
                {
                    UserInfo.Phone = phonePrecompleted;
                    PhoneCompleted = true;
                }
            }
        }
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Without a "model" entry the previously selected service stays in place.
        if (!query.TryGetValue("model", out var model))
        {
            return;
        }

        Model = (AspService)model;
    }

    public void CheckEnabledButton()
    {
        MakeAppointmentEnabled = NameCompleted && IdnpCompleted && DateBirth && PhoneCompleted && EmailCompleted;
    }

    [RelayCommand]
    public async Task Close()
    {
        await _navigationService.GoBackAsync();
    }

    [RelayCommand]
    public async Task MakeAppointment()
    {
        // Stays true for the whole API call and is cleared on both outcomes below.
        RequestIsOngoing = true;

        var response = await _service.AspBook(UserInfo, Model);
        bool wasSuccessful = response is not null && response.data is not null;

        if (wasSuccessful)
        {
            RequestIsOngoing = false;

            // These keys are the ones AspAppointmentSuccessfulViewModel.ApplyQueryAttributes
            // reads; BookingRef becomes its UserCode and the whole response data becomes its
            // AppointmentDataModel.
            var parameters = new Dictionary<string, object>()
            {
                { "user", UserInfo },
                { "code", response.data.BookingRef },
                { "appointment", response.data }
            };

            await _navigationService.GoToAsync("AspAppointmentSuccessfulPage", parameters);
        }               
        else
        {
            RequestIsOngoing = false;
            // A failure without an error value, including a null response, shows nothing.
            if(response != null && response.error != null)
                ShowSnackMessage(false,(string)response.error);
        }
    }
}
