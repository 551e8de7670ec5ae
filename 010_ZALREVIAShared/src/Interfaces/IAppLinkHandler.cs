/*
 * Handler contract: first test whether a link is supported, then handle it.
 */
namespace ZALREVIA.Shared.Interfaces;

public interface IAppLinkHandler
{
    bool CanHandle(string link);

    Task HandleAsync(string link);
}
