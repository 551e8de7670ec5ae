/*
 * Checks whether the device currently has full internet access; the async overload also shows a
 * translated alert popup through the given navigation service before it returns false.
 */
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using Microsoft.Maui.Networking;

namespace ZALREVIA.Shared.Utility;
public static class ConectivityHelper
{
    public static async Task<bool> IsConnectedToInternet(INavigationService navigationService)
    {
        var connected = IsConnectedToInternet();
        if (!connected)
        {
            await navigationService.OpenAlertPopupAsync("\ue937", Translations.CheckInternet, Translations.Close);
        }

        return connected;
    }

    public static bool IsConnectedToInternet()
    {
        // Only NetworkAccess.Internet counts, so constrained or local-only access returns false.
        return Connectivity.Current.NetworkAccess == NetworkAccess.Internet;
    }
}
