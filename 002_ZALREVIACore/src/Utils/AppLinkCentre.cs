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
    /// The PIN page hands a pending link here instead of going to the dashboard, so the link
    /// opens over the dashboard, and a link that no handler accepts leads to the dashboard. A link
    /// that arrives as the app runs opens over the current page.
    /// </summary>
    public async Task ProcessLinkAsync(string link)
    {
        var handler = _handlers.FirstOrDefault(h => h.CanHandle(link));

        if (handler == null || _navigationService.CurrentLocation.ToString().Contains("PinPage"))
            await _navigationService.GoToAsync("//DashboardPage", true);
        if (handler != null)
            await handler.HandleAsync(link);
    }
}
