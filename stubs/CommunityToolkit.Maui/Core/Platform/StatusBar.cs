// Stand-in for CommunityToolkit.Maui.Core's StatusBar: the phone stand-in's text screen has no status bar to paint.
namespace CommunityToolkit.Maui.Core.Platform;

public static class StatusBar
{
    public static void SetColor(Color color)
    {
    }

    public static void SetStyle(StatusBarStyle style)
    {
    }
}

/// <summary>Colour of the bar's icons and text. It sits beside StatusBar, where its callers look for it.</summary>
public enum StatusBarStyle
{
    LightContent,
    DarkContent
}
