using BarcodeScanner.Mobile;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.Core.Views;

/// <summary>
/// The camera page. With UseHandlers the scanned text goes to the first QR handler that takes it;
/// otherwise, or when none does, it goes back to ReturnUrl (or the previous page) as resultScanner.
/// </summary>
public partial class QrScannerPage : ContentPage, IQueryAttributable
{
    private readonly INavigationService _navigationService;
    private readonly IEnumerable<IQrDataHandler> _qrDataHandlers;
    private string _returnUrl;
    private bool _useHandlers;
    private bool _visible;

    public QrScannerPage(INavigationService navigationService, IEnumerable<IQrDataHandler> qrDataHandlers)
    {
        InitializeComponent();
        _navigationService = navigationService;
        _qrDataHandlers = qrDataHandlers;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        _returnUrl = query.TryGetValue("ReturnUrl", out var returnUrl) ? (string)returnUrl : null;
        _useHandlers = query.TryGetValue("UseHandlers", out var useHandlers) && (bool)useHandlers;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _visible = Camera.IsScanning = true;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        _visible = Camera.IsScanning = false;
    }

    /// <summary>
    /// The camera keeps reporting the same code, so scanning pauses while one is handled.
    /// </summary>
    private async void Camera_OnDetected(object sender, OnDetectedEventArg e)
    {
        var text = e.BarcodeResults.FirstOrDefault()?.DisplayValue;
        if (string.IsNullOrEmpty(text) || !Camera.IsScanning)
            return;

        Camera.IsScanning = false;
        var handler = _useHandlers ? _qrDataHandlers.FirstOrDefault(h => h.CanHandle(text)) : null;

        if (handler != null)
        {
            await handler.HandleAsync(text);
            Camera.IsScanning = _visible;
        }
        else
        {
            var result = new Dictionary<string, object> { { "resultScanner", text } };
            if (_returnUrl != null)
                await _navigationService.GoToAsync(_returnUrl, result, true);
            else
                await _navigationService.GoBackAsync(result);
        }
    }

    /// <summary>
    /// Leaving goes to ReturnUrl, since the QR tab that opened the scanner would open it again.
    /// </summary>
    private async void Close_Clicked(object sender, EventArgs e) => await Close();

    protected override bool OnBackButtonPressed()
    {
        _ = Close();
        return true;
    }

    private Task Close() => _returnUrl != null ? _navigationService.GoToAsync(_returnUrl, true) : _navigationService.GoBackAsync();
}
