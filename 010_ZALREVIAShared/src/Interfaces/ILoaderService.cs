/*
 * Contract to show a loader with text and later hide it.
 */
namespace ZALREVIA.Shared.Interfaces;

public interface ILoaderService
{
    Task OpenLoader(string text, bool animate = false);

    Task CloseLoader(bool animate = false);
}
