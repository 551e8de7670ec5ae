using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.PublicServices.ViewModels
{
    /// <summary>
    /// A service's details: the same job as the dashboard's service details (query keys "code" and
    /// "eService", the same endpoint, the section toggles and the online request), so it is that
    /// view model.
    /// </summary>
    public class ServiceDetailsViewModel : DashboardServiceDetailsViewModel
    {
        public ServiceDetailsViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}
