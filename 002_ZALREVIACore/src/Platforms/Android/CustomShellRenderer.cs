/*
 * Android Shell renderer that supplies its own bottom-navigation appearance tracker and lets
 * callers build one again for the current Shell item.
 */
using Android.Content;
using Microsoft.Maui.Controls.Handlers.Compatibility;
using Microsoft.Maui.Controls.Platform.Compatibility;

namespace ZALREVIA.Core.Platforms.Android;

public class CustomShellRenderer : ShellRenderer
{
    public CustomShellRenderer(Context context) : base(context)
    {
    }

    public void ResetTabBar()
    {
        // Builds a new tracker for Shell.Current.CurrentItem through the override below; the
        // returned instance is not stored.
        CreateBottomNavViewAppearanceTracker(Shell.Current.CurrentItem);
    }

    protected override IShellBottomNavViewAppearanceTracker CreateBottomNavViewAppearanceTracker(ShellItem shellItem)
    {
        return new BottomNavView(this, shellItem);
    }
}
