/*
 * Holds a tab bar background color chosen from the app's requested theme on first use of the
 * class. RestoreDefaultTabBarBackgroundColor resets it. Application.Current must exist by then.
 */
namespace ZALREVIA.Shared.Constants
{
    public class ColorConstants
    {
        public static Color TabBarBackgroundColor;

        static ColorConstants()
        {
            RestoreDefaultTabBarBackgroundColor();
        }

        public static void RestoreDefaultTabBarBackgroundColor()
        {
            if(Application.Current.RequestedTheme == AppTheme.Dark)
                TabBarBackgroundColor = Color.FromRgb(18, 18, 18);
            else
                TabBarBackgroundColor = Color.FromRgb(239, 239, 239);
        }
    }
}
