/*
 * Shows the signing web view and watches where it goes; once the page reaches the callback URL set
 * in configuration, the view model either returns to details or opens the signed-power page,
 * depending on CreateFlow.
 */
using ZALREVIA.MPower.ViewModels;
using ZALREVIA.Shared.Utility;
using Microsoft.Extensions.Configuration;

namespace ZALREVIA.MPower.Views;

public partial class SignActionPage
{
    private readonly IConfiguration _config;
    private readonly SignActionViewModel _viewModel;

    public SignActionPage(SignActionViewModel viewModel, IConfiguration config)
    {
        InitializeComponent();

        BindingContext      = viewModel;
        MyWebView.Navigated += MyWebViewOnNavigated;
        _viewModel          = viewModel;
        _config             = config;
    }

    private void MyWebViewOnNavigated(object sender, WebNavigatedEventArgs e)
    {
        Logg.Log("URL NAVIGATed: " + e.Url);

        var zalreviaEPowerCallbackUrl = _config["ZalreviaEPowerCallbackUrl"];

        // The comparison is exact and ordinal, so a trailing slash, a query string or different
        // casing means no match, and the page stays.
        if (!string.Equals(e.Url, zalreviaEPowerCallbackUrl))
            return;

        if (!_viewModel.CreateFlow)
            _viewModel.GoBackToDetails();
        else
            _viewModel.GoToSignedPowerPage(true);
    }

    /// <summary>
    /// This runs the same check at the start of a navigation, before the callback URL loads.
    /// </summary>
    private void MyWebViewOnNavigating(object sender, WebNavigatingEventArgs e)
    {
        Logg.Log("URL NAVIGATING: " + e.Url);

        var zalreviaEPowerCallbackUrl = _config["ZalreviaEPowerCallbackUrl"];

        if (!string.Equals(e.Url, zalreviaEPowerCallbackUrl))
            return;

        if (!_viewModel.CreateFlow)
            _viewModel.GoBackToDetails();
        else
            _viewModel.GoToSignedPowerPage(true);
    }
}
