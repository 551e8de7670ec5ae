/*
 * Collects the contact and identity data needed to book the services chosen earlier, then creates
 * and confirms the appointments. Navigation fills ServiceList, SubOrganizationModel and
 * CitizenshipSelected. GetContactsInfo pre-fills email and phone from the user's saved contacts,
 * while the five Completed flags are set from outside and take effect through CheckEnabledButton.
 * MakeAppointment sends one create request, confirms each returned request one at a time, and
 * passes the results and access token to the success page.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using ZALREVIA.EAppointments.Helpers;
using ZALREVIA.EAppointments.Model;
using System.Collections.ObjectModel;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.EAppointments.Services;
using ZALREVIA.EAppointments.Model.ApiRequests.Appointments;
using static ZALREVIA.EAppointments.Model.ApointmentDateAvailable;
using Plugin.Maui.CalendarStore;
using ZALREVIA.EAppointments.Model.ApiResponses.Appointments;
using System.Net.Http.Json;
using static ZALREVIA.EAppointments.Model.SubOrganisationModel;
using ZALREVIA.EAppointments.Model.ApiResponses;
using ZALREVIA.EAppointments.Request;
using ZALREVIA.EAppointments.Statics;
using ZALREVIA.EAppointments.Model.ApiRequests.Users;
using System.Text.Json;
using ZALREVIA.EAppointments.Networking.Services;
using ZALREVIA.Shared.Networking.RequestProvider;

namespace ZALREVIA.EAppointments.ViewModels.MakeAppointmentsFlow
{
    public partial class CompleteUserDataViewModel : BaseViewModel, IQueryAttributable
    {

        private readonly INavigationService _navigationService;

        [ObservableProperty]
        private bool makeAppointmentEnabled;

        [ObservableProperty]
        private bool requestIsOngoing;

        /// <summary>
        /// These completion flags are plain fields, so they change MakeAppointmentEnabled only when
        /// CheckEnabledButton runs.
        /// </summary>
        public bool NameCompleted = false;
        public bool IdnpCompleted = false;
        public bool AddressCompleted = false;
        public bool PhoneCompleted = false;
        public bool EmailCompleted = false;
        /// <summary>
        /// These hold the contact values loaded by GetContactsInfo and stay empty when no matching
        /// contact is found.
        /// </summary>
        public string phonePrecompleted = "";
        public string emailPrecompleted = "";
        public int CitizenshipSelected = 0;

        ContactsAPIService _serviceContacts = new ContactsAPIService();
        MakeAppointmentAPIService _service = new MakeAppointmentAPIService();

        /// <summary>
        /// The view must assign this before an error result arrives, because MakeAppointment
        /// invokes it without a null check, passing false and the error text.
        /// </summary>
        public Action<bool, string> ShowSnackMessage;

        public UserDataModel UserInfo = new UserDataModel();

        public CompleteUserDataViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        [ObservableProperty]
        ObservableCollection<ServiceModel> serviceList = new ObservableCollection<ServiceModel>();

        [ObservableProperty]
        private SubOrganisationModel subOrganizationModel = new SubOrganisationModel();

        public async Task GetContactsInfo()
        {
            var response = await _serviceContacts.GetMyContacts();
            if (response != null && response.data != null && response.data.Count > 0)
            {
                // Only the first contact whose type equals "Email" exactly is used. An empty value
                // leaves UserInfo.Email untouched and EmailCompleted false.
                var emailContact = response.data.Where(obj => obj.ContactType.Equals("Email")).ToList().FirstOrDefault();
                if (emailContact != null)
                {
                    emailPrecompleted = emailContact.Contact;
                    if (!string.IsNullOrEmpty(emailPrecompleted))
                    {
                        UserInfo.Email = emailPrecompleted;
                        // This method does not call CheckEnabledButton, so the caller must run it
                        // for the pre-filled data to affect the button.
                        EmailCompleted = true;
                    }
                }

                // The same rule applies to "Telephone": the first match wins and an empty value is
                // ignored.
                var telephoneContact = response.data.Where(obj => obj.ContactType.Equals("Telephone")).ToList().FirstOrDefault();
                if (telephoneContact != null)
                {
                    phonePrecompleted = telephoneContact.Contact;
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
            if (query.ContainsKey("services"))
            {
                // Here "services" must be an ObservableCollection<ServiceModel>; a List under this
                // key would make the cast throw.
                var value = (ObservableCollection<ServiceModel>)query[key: "services"];
                this.ServiceList = new ObservableCollection<ServiceModel>(value);
            }

            if (query.ContainsKey("model"))
            {
                this.SubOrganizationModel = (SubOrganisationModel)query["model"];
            }
            if (query.ContainsKey("citizen"))
            {
                // The value is unboxed directly, so "citizen" must hold a boxed int.
                this.CitizenshipSelected = (int)query["citizen"];
            }
        }

        public void CheckEnabledButton()
        {
            // All five flags must be true. For example, with only email and phone pre-filled, the
            // button stays disabled until the name, IdnpCompleted and address flags are also set.
            MakeAppointmentEnabled = NameCompleted && IdnpCompleted && AddressCompleted && PhoneCompleted && EmailCompleted;
        }

        [RelayCommand]
        public async Task Close()
        {
            await this._navigationService.GoBackAsync(levels: 1, animate: true);
        }

        [RelayCommand]
        public async Task MakeAppointment()
        {
            // This is set before the create call and cleared on both the success and failure paths
            // below.
            RequestIsOngoing = true;
            var result = await this._service.CreateAppointment(UserInfo, ServiceList, SubOrganizationModel, CitizenshipSelected);
            if (result != null && result.data != null)
            {
                // Confirmations run one after another, with one awaited call per returned request.
                // A null confirm result leaves that request's IsConfirmed as it was.
                foreach (var appointmentRequest in result.data.AppointmentRequestResultModels)
                {
                    var confirmResult = await _service.ConfirmApppointment(appointmentRequest.Id);
                    if(confirmResult!=null)
                    {
                        appointmentRequest.IsConfirmed = confirmResult.data;
                    }
                }
                RequestIsOngoing = false;
                // The access token and the per-request results, now including their confirmation
                // states, go to the success page together with the original selections and
                // UserInfo.
                await this._navigationService.GoToAsync(nameof(Views.MakeAppointmentsFlow.AppointmentSuccessfulPage), new Dictionary<string, object>
                {
                    ["citizen"] = CitizenshipSelected,
                    ["services"] = ServiceList,
                    ["model"] = SubOrganizationModel,
                    ["user"] = UserInfo,
                    ["code"] = result.data.UserAccessToken,
                    ["listResult"] = result.data.AppointmentRequestResultModels
                }, animate: true);
            }
            else
            {
                RequestIsOngoing = false;
                // A null result, or a response without an error, shows no message; the page simply
                // stays where it is.
                if (result != null && result.error != null)
                {
                    ShowSnackMessage.Invoke(false, (string)result.error);
                }
            }
        }
    }
}
