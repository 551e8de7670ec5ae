using Microsoft.Maui.Handlers;

namespace ZALREVIA.Shared.BottomSheet2;

/// <summary>
/// A sheet drawn by its own handler (BottomSheetHandler); it tells how it was closed.
/// </summary>
public class BottomSheet : ContentView
{
    public event EventHandler<DismissOrigin> Dismissed;

    public void Dismiss(DismissOrigin origin) => Dismissed?.Invoke(this, origin);
}

/// <summary>
/// Draws a BottomSheet as the content view it is on this target.
/// </summary>
public class BottomSheetHandler : ContentViewHandler
{
}
