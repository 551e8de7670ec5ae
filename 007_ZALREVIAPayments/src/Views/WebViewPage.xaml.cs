/*
 * Hosts a payment web view and watches its navigations; when the configured callback URL is
 * reached, the view model decides whether to return to the profile, post the payment status or go
 * back. When the view model is in Mia mode, the link opens in the system browser instead, and the
 * invoice status is checked when the app resumes.
 */
using ZALREVIA.Payments.ViewModels;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Utility;
using Microsoft.Extensions.Configuration;

namespace ZALREVIA.Payments.Views;

public partial class WebViewPage : ContentPage, ILifecycleService
{
    readonly IConfiguration _config;
    readonly WebViewViewModel _viewModel;

    public WebViewViewModel ViewModel => _viewModel;

    public WebViewPage (WebViewViewModel viewModel, IConfiguration config)
	{
		InitializeComponent ();
        BindingContext = viewModel;
		_viewModel = viewModel;
        _config = config;
        MyWebView.Navigating += OnNavigating;
    }

    /// <summary>
    /// Only an exact, case-sensitive match with the callback URL triggers an action, and the
    /// navigation itself is not cancelled.
    /// </summary>
    void OnNavigating (object? sender, WebNavigatingEventArgs e)
    {
        string? callBackUrl = _config["ZalreviaPaymentCallbackUrl"];
        if (string.Equals(e.Url, callBackUrl))
        {
            // Card setup wins over a pending transaction.
            if (_viewModel.AddNewCard)
            {
                _viewModel.BackToProfile();
            }
            else if (_viewModel.TransactionId != null && _viewModel.PaymentData != null)
               {
                _viewModel.PostStatus ();
            }
            else 
            {
                _viewModel.Back();
            }
        }
    }
    protected override void OnAppearing ()
    {
        base.OnAppearing ();
        if (_viewModel.UsingMia)
        {
            try
            {
                // A malformed link throws here and is only logged.
                Uri uri = new (_viewModel.Link);
                Browser.OpenAsync (uri, BrowserLaunchMode.SystemPreferred);
            } catch (Exception ex)
            {
                Logg.Log (ex);
            }
        }
    }

    #region ILifeCycleService implementation
    public Task OnCreatedAsync () => Task.CompletedTask;
    public Task OnStoppedAsync () => Task.CompletedTask;
    public async Task OnResumedAsync ()
    {
        // This uses Shell's current page, not this instance, so the check runs only while a
        // WebViewPage is shown.
        if (Shell.Current.CurrentPage is WebViewPage pg)
        {
            var vm = pg.ViewModel;
            if (vm.UsingMia)
            {
                await vm.CheckInvoiceStatus();
            }
        }
    }

    #endregion ILifeCycleService implementation

}
