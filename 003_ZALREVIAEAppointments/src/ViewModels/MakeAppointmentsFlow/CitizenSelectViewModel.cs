/*
 * Drives the step where the user picks which of a sub-organisation's services to book and sets a
 * citizenship choice. Navigation supplies the service list and the sub-organisation through
 * ApplyQueryAttributes. SelectService toggles a service's checked flag and then re-evaluates
 * ContinueEnabled. Continue forwards clones of the checked services, the citizenship value and the
 * model to the date-selection page.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.EAppointments.Model;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace ZALREVIA.EAppointments.ViewModels.MakeAppointmentsFlow
{
    public partial class CitizenSelectViewModel : BaseViewModel, IQueryAttributable
    {
        private INavigationService _navigationService;

        [ObservableProperty]
        ObservableCollection<ServiceModel> serviceListToAppointment;

        [ObservableProperty]
        private SubOrganisationModel model;

        [ObservableProperty]
        bool showServices;

        [ObservableProperty]
        private bool continueEnabled;

        /// <summary>
        /// Set from outside this class and forwarded unchanged as the "citizen" navigation value.
        /// </summary>
        public int CitizenshipSelected = 0;

        /// <summary>
        /// This is a plain field, not an observable property, so whoever sets it must call
        /// CheckButtonContinue afterwards or ContinueEnabled keeps its old value.
        /// </summary>
        public bool CitizenSelected = false;

        public CitizenSelectViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            ServiceListToAppointment = new ObservableCollection<ServiceModel>();
            Model = new SubOrganisationModel();
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.ContainsKey("list"))
            {
                // The "list" value must be a List<ServiceModel>, since any other type makes the
                // cast throw. It is copied into a new collection, and assigning that collection
                // raises the property change the view binds to.
                var value = (List<ServiceModel>)query[key: "list"];
                ServiceListToAppointment = new ObservableCollection<ServiceModel>(collection: value);
            }

            if (query.ContainsKey("model"))
            {
                this.Model = (SubOrganisationModel)query["model"];
            }
        }

        [RelayCommand]
        public void SelectService(ServiceModel service)
        {
            // Services are matched by CalendarLocationId, so if several share an id the first one
            // is toggled. First throws if no item in the list has the tapped service's id.
            var element = ServiceListToAppointment.First(obj => string.Equals(obj.CalendarLocationId, service.CalendarLocationId));
            element.CheckedToAppointment = !element.CheckedToAppointment;
            CheckButtonContinue();
        }

        [RelayCommand]
        public async Task Close()
        {
            await this._navigationService.GoBackAsync(levels: 1, animate: true);
        }

        public void CheckButtonContinue()
        {
            // Continue is enabled only when at least one service is checked and CitizenSelected is
            // true. For example, two checked services with CitizenSelected still false leave it
            // disabled.
            if(ServiceListToAppointment.Where(obj => obj.CheckedToAppointment).ToList().Count > 0 && CitizenSelected == true)
            {
                ContinueEnabled = true;
            }
            else
            {
                ContinueEnabled = false;
            }
        }

        [RelayCommand]
        public async Task Continue()
        {
            var listChecked = new List<ServiceModel>();
            foreach (var item in ServiceListToAppointment.Where(obj => obj.CheckedToAppointment).ToList())
            {
                listChecked.Add((ServiceModel)item.Clone());
            }
            await this._navigationService.GoToAsync(nameof(Views.MakeAppointmentsFlow.SelectDateForServicePage), new Dictionary<string, object>
            {
                ["citizen"] = CitizenshipSelected,
                ["services"] = listChecked,
                ["model"] = Model
            }, animate: true);

        }
    }
}
