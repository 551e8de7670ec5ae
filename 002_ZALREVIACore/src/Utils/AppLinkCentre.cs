using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.Core.Utils;

/// <summary>
/// Hands an incoming link to the first registered link handler that accepts it.
/// </summary>
public class AppLinkCentre : IAppLinkCentre
{
    private readonly IEnumerable<IAppLinkHandler> _handlers;

    public AppLinkCentre(IEnumerable<IAppLinkHandler> handlers)
    {
        _handlers = handlers;
    }

    /// <summary>
    /// A link that no handler accepts is ignored.
    /// </summary>
    public async Task ProcessLinkAsync(string link)
    {
        var handler = _handlers.FirstOrDefault(h => h.CanHandle(link));

        if (handler != null)
            await handler.HandleAsync(link);
    }
}
