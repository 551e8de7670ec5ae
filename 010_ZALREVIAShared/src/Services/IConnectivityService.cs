/*
 * Connectivity checks. The async overload also receives a navigation service.
 */
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.Shared.Services;

public interface IConnectivityService
{
    bool IsConnectedToInternet();

    Task<bool> IsConnectedToInternet(INavigationService navigationService);
}
