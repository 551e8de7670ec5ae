// Stand-in for CommunityToolkit.Maui's StatusBarBehavior: sets the status bar of the page it is attached to.
using CommunityToolkit.Maui.Core.Platform;

namespace CommunityToolkit.Maui.Behaviors;

public class StatusBarBehavior : Behavior<Page>
{
    public Color StatusBarColor { get; set; }

    public StatusBarStyle StatusBarStyle { get; set; }

    protected override void OnAttachedTo(Page bindable)
    {
        base.OnAttachedTo(bindable);
        StatusBar.SetColor(StatusBarColor);
        StatusBar.SetStyle(StatusBarStyle);
    }
}
