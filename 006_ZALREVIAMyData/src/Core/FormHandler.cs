using Microsoft.Maui.Handlers;
using ZALREVIA.MyData.Src.Components.Borderless;

namespace ZALREVIA.MyData.Src.Core;

/// <summary>
/// Takes the native underline off this part's borderless form controls; call once at startup.
/// </summary>
public static class FormHandler
{
    public static void RemoveBorders()
    {
        EntryHandler.Mapper.AppendToMapping(nameof(BorderlessEntry), (handler, view) =>
        {
#if ANDROID
            if (view is BorderlessEntry)
                handler.PlatformView.Background = null;
#endif
        });
        PickerHandler.Mapper.AppendToMapping(nameof(BorderlessPicker), (handler, view) =>
        {
#if ANDROID
            if (view is BorderlessPicker)
                handler.PlatformView.Background = null;
#endif
        });
        DatePickerHandler.Mapper.AppendToMapping(nameof(BorderlessDatePicker), (handler, view) =>
        {
#if ANDROID
            if (view is BorderlessDatePicker)
                handler.PlatformView.Background = null;
#endif
        });
    }
}
