// Stand-in for CommunityToolkit.Maui's Android navigation bar settings: the text screen has no navigation bar to paint.
using CommunityToolkit.Maui.Core.Platform;

namespace CommunityToolkit.Maui.PlatformConfiguration.AndroidSpecific;

public static class NavigationBar
{
    /// <summary>
    /// These properties only store their values. In the toolkit, setting them on Android paints the
    /// system navigation bar.
    /// </summary>
    public static readonly BindableProperty ColorProperty =
        BindableProperty.CreateAttached("Color", typeof(Color), typeof(NavigationBar), null);

    public static readonly BindableProperty StyleProperty =
        BindableProperty.CreateAttached("Style", typeof(StatusBarStyle), typeof(NavigationBar), StatusBarStyle.LightContent);

    public static Color GetColor(BindableObject page) => (Color)page.GetValue(ColorProperty);

    public static void SetColor(BindableObject page, Color value) => page.SetValue(ColorProperty, value);

    public static StatusBarStyle GetStyle(BindableObject page) => (StatusBarStyle)page.GetValue(StyleProperty);

    public static void SetStyle(BindableObject page, StatusBarStyle value) => page.SetValue(StyleProperty, value);
}
