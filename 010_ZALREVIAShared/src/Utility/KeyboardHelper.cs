using ZALREVIA.Shared.Platforms.Android;

namespace ZALREVIA.Shared.Utility;
public static class KeyboardHelper
{
    public static void HideKeyboard()
    {
        // Forwards to the Android implementation, the only platform referenced here.
        ZALREVIA.Shared.Platforms.Android.KeyboardHelper.HideKeyboard();
    }
}
