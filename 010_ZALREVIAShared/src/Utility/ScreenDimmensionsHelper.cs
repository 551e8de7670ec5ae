/*
 * Gives the main display width in device-independent units, truncated: 1080 pixels at density 2.75
 * give 392.
 */
using Microsoft.Maui.Devices;

namespace ZALREVIA.Shared.Utility;
public static class ScreenDimmensionsHelper
{
    public static int GetScreenWidth()
    {
        var displayInfo = DeviceDisplay.MainDisplayInfo;
        return (int)(displayInfo.Width / displayInfo.Density);
    }
}
