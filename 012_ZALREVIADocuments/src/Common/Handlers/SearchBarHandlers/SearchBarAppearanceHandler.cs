using Microsoft.Maui.Handlers;
using ZALREVIA.Shared.CustomControls;

namespace ZALREVIA.Documents.Common.Handlers.SearchBarHandlers;

public static class SearchBarAppearanceHandler
{
    /// <summary>
    /// Appended mappings apply to every BorderlessSearchBar app-wide, so call this once at startup.
    /// </summary>
    public static void Apply()
    {
        SearchBarHandler.Mapper.AppendToMapping("BorderlessSearchBar", (handler, view) =>
        {
            // Only the Android search field draws an underline to clear.
            if (view is BorderlessSearchBar)
            {
#if ANDROID
                handler.PlatformView.Background = null;
                handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
#endif
            }
        });
    }
}
