/*
 * Exposes the static connectivity checks as instance methods so callers can receive them through
 * DI. The overload that takes a navigation service passes it on unchanged.
 */
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Utility;

namespace ZALREVIA.Shared.Services;

/// <summary>
/// ConectivityHelper through an injectable service.
/// </summary>
public class ConnectivityService : IConnectivityService
{
    public bool IsConnectedToInternet() => ConectivityHelper.IsConnectedToInternet();

    public Task<bool> IsConnectedToInternet(INavigationService navigationService) => ConectivityHelper.IsConnectedToInternet(navigationService);
}
