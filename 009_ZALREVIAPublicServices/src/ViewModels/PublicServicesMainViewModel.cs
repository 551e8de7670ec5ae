using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.PublicServices.ServicesAPI;
using ZALREVIA.PublicServices.ServicesAPI.Models;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.PublicServices.ViewModels
{
    /// <summary>
    /// The catalogue of public services in two tabs, for citizens (G2C) and for business (G2B),
    /// with the way to the search and to the user's requests.
    /// </summary>
    public partial class PublicServicesMainViewModel : BaseViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IAuthenticationService _authenticationService;
        private readonly PublicMainServicesAPI _service = new PublicMainServicesAPI();

        /// <summary>
        /// Set by the page: they switch the visible tab and open or close the sign-in sheet.
        /// </summary>
        public Action CitizenTabSelect;
        public Action BusinessTabSelect;
        public Action OpenAuthBottomSheet;
        public Action CloseAuthBottomSheet;

        /// <summary>
        /// The beneficiary type of the tab shown, handed to the category's service list.
        /// </summary>
        private string _category = "G2C";

        [ObservableProperty]
        private ObservableCollection<MainServiceModel> citizenServices = new ObservableCollection<MainServiceModel>();

        [ObservableProperty]
        private ObservableCollection<MainServiceModel> businessServices = new ObservableCollection<MainServiceModel>();

        [ObservableProperty]
        private bool isRequestOngoing;

        public PublicServicesMainViewModel(INavigationService navigationService, IAuthenticationService authenticationService)
        {
            _navigationService = navigationService;
            _authenticationService = authenticationService;
            LoadServicesCommand.Execute(null);
        }

        /// <summary>
        /// Loads both catalogues; a list that fails to load stays empty.
        /// </summary>
        [RelayCommand]
        private async Task LoadServices()
        {
            IsRequestOngoing = true;
            var citizen = _service.GetMainCitizenServicesList();
            var business = _service.GetMainBusinessServicesList();
            CitizenServices = new ObservableCollection<MainServiceModel>((await citizen)?.data ?? new List<MainServiceModel>());
            BusinessServices = new ObservableCollection<MainServiceModel>((await business)?.data ?? new List<MainServiceModel>());
            IsRequestOngoing = false;
        }

        [RelayCommand]
        private void SelectCitizenTab()
        {
            _category = "G2C";
            CitizenTabSelect?.Invoke();
        }

        [RelayCommand]
        private void SelectBusinessTab()
        {
            _category = "G2B";
            BusinessTabSelect?.Invoke();
        }

        [RelayCommand]
        private async Task CategoryClicked(MainServiceModel model)
        {
            await _navigationService.GoToAsync("ServiceListPage", new Dictionary<string, object>
            {
                { "model", model },
                { "category", _category },
            }, true);
        }

        [RelayCommand]
        private async Task Search()
        {
            await _navigationService.GoToAsync("SearchPublicServicePage", true);
        }

        /// <summary>
        /// The requests are the signed-in user's: without a session the sign-in sheet opens first.
        /// </summary>
        [RelayCommand]
        private async Task MyRequests()
        {
            if (!await _authenticationService.IsAuthenticated())
            {
                OpenAuthBottomSheet?.Invoke();
                return;
            }
            await _navigationService.GoToAsync("MyRequestsPage", true);
        }

        [RelayCommand]
        private async Task Authenticate()
        {
            var (status, _) = await _authenticationService.Authenticate();
            CloseAuthBottomSheet?.Invoke();
            if (status)
            {
                await _navigationService.GoToAsync("MyRequestsPage", true);
            }
        }

        [RelayCommand]
        private async Task Close()
        {
            await _navigationService.GoBackAsync(1, true);
        }
    }
}
