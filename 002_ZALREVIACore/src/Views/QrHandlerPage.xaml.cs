/*
 * Shows a page that opens the QR scanner as soon as it is built, and again each time it reappears
 * once a first scan attempt has finished. If the scanner service returns false, a camera warning
 * is shown and the app goes to the dashboard route.
 */
namespace ZALREVIA.Core.Views;
public partial class QrHandlerPage : ContentPage
{
    private readonly ZALREVIA.Shared.Interfaces.INavigationService _navigationService;
    private readonly ZALREVIA.Shared.Interfaces.IQrService _qrService;
    private readonly string _returnUrl = "//DashboardPage";
    /// <summary>
    /// Set only after the first scanner call returns, so OnAppearing does not open a second scanner
    /// while the one started by the constructor is pending.
    /// </summary>
    private bool openedMinOnceTimeOnAndroid = false;
    public QrHandlerPage(ZALREVIA.Shared.Interfaces.INavigationService navigationService, ZALREVIA.Shared.Interfaces.IQrService qrService)
    {
        InitializeComponent();
        BindingContext = this;
        _navigationService = navigationService;
        _qrService = qrService;
        OpenScanner();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (openedMinOnceTimeOnAndroid)
        {
            OpenScanner();
        }
    }

    /// <summary>
    /// Async void, so callers continue without waiting for the scanner to close.
    /// </summary>
    private async void OpenScanner()
    {
        var result = await _qrService.OpenScanner(_returnUrl, true);
        openedMinOnceTimeOnAndroid = true;
        if (!result)
        {
            await _navigationService.OpenNativeAlertAsync(ZALREVIA.Shared.Resources.Translations.Translations.Warning, ZALREVIA.Shared.Resources.Translations.Translations.CameraProhibitedWarning);
            await _navigationService.GoToAsync("//DashboardPage");
        }
    }
}
