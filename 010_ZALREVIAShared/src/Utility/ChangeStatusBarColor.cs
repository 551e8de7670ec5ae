using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Platform;
using ZALREVIA.Shared.Models;
using Microsoft.Maui.ApplicationModel;

namespace ZALREVIA.Shared.Utility
{
    /// <summary>
    /// <para>This class change status bar color using the requested theme</para>
    /// </summary>
    public static class ChangeStatusBarColor
    {
        /// <summary>
        /// This method changed the color for status bar in the main page
        /// </summary>
        /// <param name="colorLight">
        ///     <para>The status bar color for light mode</para>
        /// </param>
        /// <param name="colorDark">
        ///     <para>The status bar color for dark mode</para>
        /// </param>
        /// <param name="isToSave">
        ///     <para>
        ///         <italic>True</italic>
        ///         if you want to save the status bar color (this means when you go to Welcome page the color will be maintained);
        ///     </para>
        ///     <para>
        ///         <italic>False</italic>
        ///         if you don't want to save the status bar color (this means when you go to Welcome page the color will be changed to verde main app
        ///     </para>
        /// </param>
        /// <para>
        ///     <italic>True</italic> - if you want to invert the dark theme and light theme for the status bar icons
        ///     <italic>False</italic> - if you DON'T want to invert the dark theme and light theme for the status bar icons
        /// </para>
        public static void ChangeColorStatusBar(Color colorLight, Color colorDark, bool isToSave = true, bool inversDarkLight = false)
        {
            //When you change the color status bar, the color is saved in Preference for when you restart the app
            if (isToSave)
            {
                // Saved as hex strings under the same key as the string overload, so both
                // overloads restore the same way.
                var colorPreferences = new StatusBarColorModel(colorLight.ToHex(), colorDark.ToHex());
                Preferences.Set("status_bar_preference", colorPreferences.ToString());
            }

            //Condition for checking if the theme for app is dark or light
            switch (Application.Current.RequestedTheme)
            {
                // If the theme is Unspecified, no case matches and the bar color and icon style
                // stay unchanged.
                case AppTheme.Light:
                    SetBarColor(colorLight.ToHex());
                    // DarkContent gives dark icons for a light bar. The inversion is for bar
                    // colors that need the opposite contrast.
                    StatusBar.SetStyle(inversDarkLight ? StatusBarStyle.LightContent : StatusBarStyle.DarkContent);
                    break;
                case AppTheme.Dark:
                    SetBarColor(colorDark.ToHex());
                    StatusBar.SetStyle(inversDarkLight ? StatusBarStyle.DarkContent : StatusBarStyle.LightContent);
                    break;
            }
        }

        /// <summary>
        /// This method changed the color for status bar in the main page
        /// </summary>
        /// <param name="colorLight">
        ///     <para>The status bar color for light mode in string</para>
        /// </param>
        /// <param name="colorDark">
        ///     <para>The status bar color for dark mode in string</para>
        /// </param>
        /// <param name="isToSave">
        ///     <para>
        ///         <italic>True</italic>
        ///         if you want to save the status bar color (this means when you go to Welcome page the color will be maintained);
        ///     </para>
        ///     <para>
        ///         <italic>False</italic>
        ///         if you don't want to save the status bar color (this means when you go to Welcome page the color will be changed to verde main app
        ///     </para>
        /// </param>
        /// <para>
        ///     <italic>True</italic> - if you want to invert the dark theme and light theme for the status bar icons
        ///     <italic>False</italic> - if you DON'T want to invert the dark theme and light theme for the status bar icons
        /// </para>
        public static void ChangeColorStatusBar(string colorLight, string colorDark, bool isToSave = true, bool inversDarkLight = false)
        {
            //When you change the color status bar, the color is saved in Preference for when you restart the app
            if (isToSave)
            {
                // These strings are stored and later parsed by Color.FromArgb, so they must be hex
                // color strings such as "#RRGGBB" or "#AARRGGBB".
                var colorPreferences = new StatusBarColorModel(colorLight, colorDark);
                Preferences.Set("status_bar_preference", colorPreferences.ToString());
            }

            // The theme is read at call time. A later theme switch needs another call to update
            // the bar.
            switch (Application.Current.RequestedTheme)
            {
                case AppTheme.Light:
                    SetBarColor(colorLight);
                    StatusBar.SetStyle(inversDarkLight ? StatusBarStyle.LightContent : StatusBarStyle.DarkContent);
                    break;
                case AppTheme.Dark:
                    SetBarColor(colorDark);
                    StatusBar.SetStyle(inversDarkLight ? StatusBarStyle.DarkContent : StatusBarStyle.LightContent);
                    break;
            }
        }

        //Effective method to set the color in status bar.
        //IMPORTANT! For different colors, make sure you call the method with different colors for color parameter
        private static void SetBarColor(string color)
        {
            // Color.FromArgb parses the hex string; the same string is what gets saved to
            // preferences.
            StatusBar.SetColor(Color.FromArgb(color));
        }
    }
}
