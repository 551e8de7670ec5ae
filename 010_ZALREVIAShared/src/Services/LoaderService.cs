using CommunityToolkit.Maui.Alerts;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.Shared.Services;

/// <summary>
/// Marks the current page busy, which shows the platform's activity indicator, and shows the text
/// as a toast; the page is the one marked even if the app navigates away before the loader closes.
/// </summary>
public class LoaderService : ILoaderService
{
    private Page _page;

    public Task OpenLoader(string text, bool animate = false)
    {
        _page = Shell.Current.CurrentPage;
        _page.IsBusy = true;
        return Toast.Make(text).Show();
    }

    public Task CloseLoader(bool animate = false)
    {
        if (_page != null)
            _page.IsBusy = false;
        _page = null;
        return Task.CompletedTask;
    }
}
