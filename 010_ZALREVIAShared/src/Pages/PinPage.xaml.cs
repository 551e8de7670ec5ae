/*
 * Shows a PIN screen bound to the injected view model, rerunning its biometric and existing-PIN
 * checks whenever the page appears.
 */
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Shared.Pages;

public partial class PinPage : ContentPage
{
    readonly PinViewModel _viewModel;
    public PinPage(PinViewModel viewModel)
    {
        InitializeComponent();
        // The field and the bindings share one view model instance, so the checks in OnAppearing
        // update what the page displays.
        BindingContext = _viewModel = viewModel;
    }

    protected override void OnAppearing()
    {
        _viewModel.CheckBiometrics();
        _viewModel.CheckExistingPin();
    }

    protected override bool OnBackButtonPressed()
    {
        // Back quits the whole app, and returning true marks the press as handled, so the user
        // never navigates behind this screen.
        Application.Current.Quit();
        return true;
    }
}
