using Microsoft.Maui.Handlers;
using ZALREVIA.Payments.Components;

namespace ZALREVIA.Payments.Handlers;

/// <summary>
/// Takes the native underline off the borderless form controls; call once at startup.
/// </summary>
public static class FormHandler
{
    public static void RemoveBorders()
    {
        EntryHandler.Mapper.AppendToMapping(nameof(BorderlessEntry), (handler, view) =>
        {
            if (view is BorderlessEntry)
            {
#if ANDROID
                handler.PlatformView.Background = null;
#endif
            }
        });
        PickerHandler.Mapper.AppendToMapping(nameof(BorderlessPicker), (handler, view) =>
        {
            if (view is BorderlessPicker)
            {
#if ANDROID
                handler.PlatformView.Background = null;
#endif
            }
        });
        DatePickerHandler.Mapper.AppendToMapping(nameof(BorderlessDatePicker), (handler, view) =>
        {
            if (view is BorderlessDatePicker)
            {
#if ANDROID
                handler.PlatformView.Background = null;
#endif
            }
        });
    }
}
