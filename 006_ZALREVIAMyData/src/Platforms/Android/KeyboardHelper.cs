/*
 * Hides the Android soft keyboard for the current activity, then clears focus from the activity
 * window's decor view.
 */
using Android.App;
using Android.Content;
using Android.Views.InputMethods;
using Microsoft.Maui.ApplicationModel;

namespace ZALREVIA.MyData.Platforms.Android
{
    public static class KeyboardHelper
    {
        public static void HideKeyboard()
        {
            if (Platform.AppContext.GetSystemService(Context.InputMethodService) is InputMethodManager imm)
            {
                var activity = Platform.CurrentActivity!;
                // With no focused view the token is null, and that null is still passed to
                // HideSoftInputFromWindow.
                var token = activity.CurrentFocus?.WindowToken;
                imm.HideSoftInputFromWindow(token, HideSoftInputFlags.None);
                activity.Window!.DecorView.ClearFocus();
            }
        }
    }

}
