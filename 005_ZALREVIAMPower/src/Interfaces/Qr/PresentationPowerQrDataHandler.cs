using ZALREVIA.MPower.Models;
using ZALREVIA.MPower.Networking;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.MPower.Interfaces.Qr;

public class PresentationPowerQrDataHandler: IPowerQrDataHandler
{
    private readonly ILoaderService _loaderService;
    private readonly INavigationService _navigationService;

    public PresentationPowerQrDataHandler(ILoaderService loaderService, INavigationService navigationService)
    {
        _loaderService = loaderService;
        _navigationService = navigationService;
    }

    /// <summary>
    /// Data without "mpower", which no other handler took either, is answered with a code-not-found
    /// alert; otherwise the last 16 characters are taken as the power code, so shorter data throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public async Task HandleAsync(string qrData)
    {
        if(qrData.Contains("mpower"))
        {
            var powerCode = qrData.Substring(qrData.Length - 16);
            await GetPower(powerCode);
        }
        else
        {
            await _navigationService.OpenNativeAlertAsync(Translations.Warning, $"{Translations.TheCode} {qrData} {Translations.CodeNotFound}");
        }
    }

    /// <summary>
    /// Shows the loader across navigation; if navigation throws the loader is never closed.
    /// </summary>
    private async Task GetPower(string powerCode)
    {
        await _loaderService.OpenLoader(Translations.ProcessingData);

        // The page reads PowerCode as the id of the power; it is the one of the user's powers that
        // bears the scanned code, and a code that none of them bears is answered as not found.
        var power = (await new MainMPowerService().GetMyPowers())?.data?.FirstOrDefault(p => p.Code == powerCode);
        if (power == null)
        {
            await _loaderService.CloseLoader();
            await _navigationService.OpenNativeAlertAsync(Translations.Warning, $"{Translations.TheCode} {powerCode} {Translations.CodeNotFound}");
            return;
        }
        var parameters = new Dictionary<string, object>{{"PowerCode", power.Id}};
        await _navigationService.GoToAsync($"EPowerDetailsPage", parameters);

        await _loaderService.CloseLoader();
    }
}
