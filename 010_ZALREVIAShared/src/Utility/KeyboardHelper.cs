#if ANDROID
using ZALREVIA.Shared.Platforms.Android;
#endif

namespace ZALREVIA.Shared.Utility;
public static class KeyboardHelper
{
    public static void HideKeyboard()
    {
        // Forwards to the Android implementation, the only platform referenced here.
#if ANDROID
        ZALREVIA.Shared.Platforms.Android.KeyboardHelper.HideKeyboard();
#endif
    }
}
