using CommunityToolkit.Maui.Core.Platform;
#if ANDROID
using ZALREVIA.Core.Platforms.Android;
#endif
using ZALREVIA.Shared.Models;
#if ANDROID
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
#endif
using Microsoft.Maui.Storage;

namespace ZALREVIA.Core;

public partial class AppShellViewModel
{
    private string appearance = "";
    public string Appearance
    {
        get => appearance;
        set
        {
            // Skipping an unchanged value avoids reassigning UserAppTheme and re-applying the same
            // theme.
            if (appearance == value) return;

            appearance = value;

            switch (appearance)
            {
                case nameof(AppTheme.Light):
                    Application.Current.UserAppTheme = AppTheme.Light;
                    break;
                case nameof(AppTheme.Dark):
                    Application.Current.UserAppTheme = AppTheme.Dark;
                    break;
                // Any name other than Light or Dark, including the saved default "System", clears
                // the override so the app follows the device theme.
                default:
                    Application.Current.UserAppTheme = AppTheme.Unspecified;
                    break;
            }
        }
    }

    public AppShellViewModel()
    {
        // With no saved preference this starts as "System", so the device theme is followed.
        Appearance = Preferences.Get("theme_preference", "System");

        // The handler re-applies the bar colours each time the effective theme changes.
        Application.Current.RequestedThemeChanged += Current_RequestedThemeChanged;
    }
    private void Current_RequestedThemeChanged(object? sender, AppThemeChangedEventArgs e)
    {
        Microsoft.Maui.Graphics.Color color = null;

        if (appearance == "System") 
            Appearance = Application.Current.UserAppTheme.ToString();

#if ANDROID
        CustomShellRenderer customShellRenderer = new CustomShellRenderer(Android.App.Application.Context);
        customShellRenderer.ResetTabBar();
#endif

        var requestedTheme = Application.Current.RequestedTheme;
        // With no saved preference, the light status bar is #EFEFEF and the dark one is #121212.
        string? item = Preferences.Get("status_bar_preference", new StatusBarColorModel("#EFEFEF", "#121212").ToString());
        StatusBarColorModel statusBarColorModel = new StatusBarColorModel().FromString(item);
        // RequestedTheme is the effective theme, so a device change shows up here when no override
        // is set.
        switch (requestedTheme)
        {
            case AppTheme.Light:
                StatusBar.SetColor(Microsoft.Maui.Graphics.Color.FromArgb(statusBarColorModel.lightColor));
                // Dark icons keep them readable on the light bar colour.
                StatusBar.SetStyle(StatusBarStyle.DarkContent);
                if (Application.Current != null && Application.Current.Resources.TryGetValue("Gray0", out var value1))
                    color = (Microsoft.Maui.Graphics.Color)value1;
                break;
            case AppTheme.Dark:
                StatusBar.SetColor(Microsoft.Maui.Graphics.Color.FromArgb(statusBarColorModel.darkColor));
                StatusBar.SetStyle(StatusBarStyle.LightContent);
                if (Application.Current != null && Application.Current.Resources.TryGetValue("HumanBlack", out var value2))
                    color = (Microsoft.Maui.Graphics.Color)value2;
                break;
            default:
                break;
        }

        // The navigation bar is left as it is when the theme is neither Light nor Dark or the
        // resource is missing.
#if ANDROID
        if (color != null)
            Microsoft.Maui.ApplicationModel.Platform.CurrentActivity.Window.SetNavigationBarColor(color.ToAndroid());
#endif
    }
}
