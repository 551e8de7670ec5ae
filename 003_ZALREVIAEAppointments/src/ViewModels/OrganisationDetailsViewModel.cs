/*
 * Shows one sub-organisation passed in through navigation, loads its services from the API and
 * lets the user go on to booking. The "model" attribute starts the load. The RequestOtgoing,
 * ShowNoResult and CanMakeAppoinment flags drive the busy state, the empty state and whether
 * booking is offered. MakeAppointment hands the loaded services and the model on to
 * CitizenSelectPage.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.EAppointments.Model;
using ZALREVIA.EAppointments.Services;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using LocalizationResourceManager.Maui;
using System.Collections.ObjectModel;

namespace ZALREVIA.EAppointments.ViewModels
{
    public partial class OrganisationDetailsViewModel : BaseViewModel, IQueryAttributable
    {
        private readonly INavigationService _navigationService;

        [ObservableProperty]
        SubOrganisationModel model = new();

        [ObservableProperty]
        bool requestOtgoing;

        [ObservableProperty]
        bool showNoResult;

        EAppoinmentsMainAPIService _service = new();
        [ObservableProperty]
        ObservableCollection<ServiceModel> serviceList = new();

        [ObservableProperty]
        bool canMakeAppoinment;
        public OrganisationDetailsViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.ContainsKey("model"))
            {

                Model = (SubOrganisationModel)query["model"]!;
                // The load is not awaited, so ApplyQueryAttributes returns before the services
                // arrive. The flags change when the request finishes.
                GetServices(Model.Id!);
            }
        }


        private async Task GetServices(string subOrganisationId)
        {
            // The list is cleared first so that services from an earlier model are not mixed with
            // the new ones.
            ServiceList.Clear();

            RequestOtgoing = true;
            ShowNoResult = false;

            var result = await _service.GetServicesOfSubOrganisations(subOrganisationId);

            if (result != null && result.data != null && result.data.Count > 0)
            {

                for (int i = 0; i < result.data.Count; i++)
                {
                    ServiceModel element = result.data[i];

                    // Only the last item hides its bottom line. With three services, only the item
                    // at index 2 gets ShowBottomLine = false.
                    if (i + 1 == result.data.Count)
                    {
                        element.ShowBottomLine = false;

                    }
                    ServiceList.Add(element);
                }
                ShowNoResult = ServiceList.Count == 0;
            }
            else
            {

                // A null response, null data and an empty list are all treated as no result.
                ShowNoResult = true;
            }
            // Booking is enabled only after at least one service has loaded.
            CanMakeAppoinment = !ShowNoResult;
            RequestOtgoing = false;
        }

        [RelayCommand]
        public async Task Back()
        {
            await _navigationService.GoBackAsync(1, true);
        }

        [RelayCommand]
        public async Task MakeAppointment()
        {

            // A List copy of the services is passed rather than the bound ObservableCollection.
            await _navigationService.GoToAsync("CitizenSelectPage", new Dictionary<string, object>()
            {
                ["list"] = ServiceList.ToList(),
                ["model"] = Model
            }, true);
        }
    }
}
