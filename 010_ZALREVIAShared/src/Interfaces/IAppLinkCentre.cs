/*
 * Contract for a single entry point that processes an incoming app link.
 */
namespace ZALREVIA.Shared.Interfaces;

public interface IAppLinkCentre
{
    Task ProcessLinkAsync(string link);
}
