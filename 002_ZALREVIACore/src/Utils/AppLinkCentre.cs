using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.Core.Utils;

/// <summary>
/// Hands an incoming link to the first registered link handler that accepts it.
/// </summary>
public class AppLinkCentre : IAppLinkCentre
{
    private readonly IEnumerable<IAppLinkHandler> _handlers;
    private readonly INavigationService _navigationService;

    public AppLinkCentre(IEnumerable<IAppLinkHandler> handlers, INavigationService navigationService)
    {
        _handlers = handlers;
        _navigationService = navigationService;
    }

    /// <summary>
    /// The PIN page opens a pending link instead of the dashboard, so a link that no handler
    /// accepts leads to the dashboard.
    /// </summary>
    public async Task ProcessLinkAsync(string link)
    {
        var handler = _handlers.FirstOrDefault(h => h.CanHandle(link));

        if (handler != null)
            await handler.HandleAsync(link);
        else
            await _navigationService.GoToAsync("//DashboardPage", true);
    }
}
