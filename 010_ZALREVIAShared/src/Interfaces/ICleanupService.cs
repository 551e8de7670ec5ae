/*
 * Contract for one asynchronous cleanup pass.
 */
namespace ZALREVIA.Shared.Interfaces;

public interface ICleanupService
{
    Task CleanUpAsync();
}
