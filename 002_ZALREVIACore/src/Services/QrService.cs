using BarcodeScanner.Mobile;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Microsoft.Maui.Platform;
using ZALREVIA.Shared.Interfaces;
using Microsoft.Maui.ApplicationModel;

namespace ZALREVIA.Core.Services;

/// <summary>
/// Otvara QR skener za skeniranje QR kodova.
/// </summary>
class QrService:IQrService
{
    private readonly INavigationService _navigationService;
    
    public QrService(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }
    
    /// <summary>
    /// Otvara QR skener.
    /// </summary>
    /// <param name="returnUrl">URL ekrana na koji se vraća nakon obrade</param>
    /// <param name="useHandlers">Da li koristiti registrovane domain handlere</param>
    /// <returns>False ako je pristup kameri odbijen, inače true</returns>
    public async Task<bool> OpenScanner(string returnUrl = null, bool useHandlers = true)
    {
        //Request Camera
        if (await Permissions.RequestAsync<Permissions.Camera>() == PermissionStatus.Denied)
        {
            // Nothing to do if permission are denied
            if (await Permissions.RequestAsync<Permissions.Camera>() == PermissionStatus.Denied)
                return false;
        }
        // Reached only when permission is not Denied; a Restricted or Unknown result still
        // continues to the scanner. Narrows detection to QR codes before the scanner page opens.
        BarcodeScanner.Mobile.Methods.SetSupportBarcodeFormat(BarcodeFormats.QRCode);
        {
            var parameters = new Dictionary<string, object>();
            // A null returnUrl leaves the "ReturnUrl" key out entirely rather than passing a null
            // value, so the scanner page must treat a missing key as no return screen.
            if (returnUrl != null)
            {
                parameters = new Dictionary<string, object>
                {
                    { "ReturnUrl", returnUrl },
                    { "UseHandlers", useHandlers }
                };
                // The third argument is false in both branches, so both navigations to the scanner
                // page use the same setting.
                await _navigationService.GoToAsync("QrScannerPageAndroid", parameters,false);
            }
            else
            {
                parameters = new Dictionary<string, object>
                {
                    { "UseHandlers", useHandlers }
                };
                await _navigationService.GoToAsync("QrScannerPageAndroid", parameters,false);
            }
        }
        
        // True means the navigation was started, not that a code was scanned.
        return true;
    }
}
