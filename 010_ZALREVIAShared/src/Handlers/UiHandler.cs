using Microsoft.Maui.Handlers;

namespace ZALREVIA.Shared.Handlers;

public static class UiHandler
{
    /// <summary>
    /// Appended mappings apply to every matching control app-wide, so call this once at startup.
    /// </summary>
    public static void RemoveBorders()
    {
        EntryHandler.Mapper.AppendToMapping("SimpleEntry", (handler, view) =>
        {
            // Clearing Background removes the native underline drawable; the transparent color
            // then keeps the field see-through.
            if (view is Components.Base.SimpleEntry || view is Microsoft.Maui.Controls.Entry)
            {
#if ANDROID
                handler.PlatformView.Background = null;
                handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
#endif
            }
        });

        PickerHandler.Mapper.AppendToMapping("PickerEntry", (handler, view) =>
        {
            // A picker view is never an Entry or SimpleEntry, so as written this branch never
            // runs.
            if (view is Components.Base.SimpleEntry || view is Microsoft.Maui.Controls.Entry)
            {
#if ANDROID
                handler.PlatformView.Background = null;
                handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
#endif
            }
        });
    }

    public static void ChangeStyleDatePicker()
    {
        DatePickerHandler.Mapper.AppendToMapping("dfg", (handler, view) =>
        {

        });
    }
}
