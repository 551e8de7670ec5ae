/*
 * Backs a page that lists the services of one category. Navigation query attributes supply the
 * category model and an optional beneficiary category, which start a load through
 * CategoryDetailServicesAPI. The loaded services are sorted and published to the bound collection.
 * Tapping an item navigates to ServiceDetailsPage with its code and EService flag, and Close
 * navigates back.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using ZALREVIA.PublicServices.ServicesAPI;
using ZALREVIA.PublicServices.ServicesAPI.Models;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Serialization;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Views.Widgets;
using ZALREVIA.Shared.Helpers;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using ZALREVIA.Shared.Services;

namespace ZALREVIA.PublicServices.ViewModels
{
    public partial class ServiceListViewModel : BaseViewModel, IQueryAttributable {
        #region Private properties and methods

        private readonly INavigationService _navigationService;
        /// <summary>
        /// The API client is created directly rather than injected, unlike the navigation service.
        /// </summary>
        CategoryDetailServicesAPI _service = new CategoryDetailServicesAPI();
        #endregion

        public ServiceListViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }
        /// <summary>
        /// Nothing loads unless the query contains "model"; the "category" key on its own is
        /// ignored.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if(query.ContainsKey("model"))
            {
                Model = (MainServiceModel)query["model"];
                Title = Model.Name.Ro;
                // Defaults to "G2C" when the caller passes no category.
                string category = "G2C";

                if (query.ContainsKey("category"))
                {
                    category = (string)query["category"];
                }

                // The task is not awaited, so this method returns before loading finishes;
                // IsRequestOngoing reflects the progress meanwhile.
                GetServices(model.Id,category);
            }
        }

        private async Task GetServices(string id, string category)
        {
            IsRequestOngoing = true;
            var list = await _service.GetCategoryServicesList(id,category);
            if(list != null && list.data != null)
            {
                // OrderByDescending is stable, so items with equal EService values keep the
                // server's order, while larger EService values come first.
                var sortedList = list.data.PublicServices.OrderByDescending(x => (x.EService)).ToList();
                // Empties the collection the view is currently bound to before the property is
                // replaced by a new one.
                servicesList.Clear();
                List<PublicService> newList = new List<PublicService>();
                foreach (var item in sortedList)
                {
                    newList.Add(item);
                }
                // Assigning through the generated property raises change notification so the bound
                // list refreshes.
                ServicesList = new ObservableCollection<PublicService>(newList);
                IsRequestOngoing = false;
            } else {
                IsRequestOngoing = false;
            }
        }
        /// <summary>
        /// The ObservableProperty attribute generates a public property with change notification
        /// for each field below; assigning the field directly bypasses that notification.
        /// </summary>
        [ObservableProperty]
        string title;

        [ObservableProperty]
        MainServiceModel model = new MainServiceModel();

        [ObservableProperty]
        public ObservableCollection<PublicService> servicesList = new ObservableCollection<PublicService>();
        [ObservableProperty]
        public bool isRequestOngoing;

        [RelayCommand]
        public async Task Close()
        {
            await _navigationService.GoBackAsync(1, true);
        }
        [RelayCommand]
        public async Task ListItemClicked(PublicService model)
        {
            // The detail page receives the item's Code and EService under the keys "code" and
            // "eService".
            await _navigationService.GoToAsync("ServiceDetailsPage",new Dictionary<string, object>
            {
            {"code", model.Code},
            {"eService", model.EService},
            }, true);
        }
    }
}
