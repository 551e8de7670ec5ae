/*
 * Binds the secure settings screen to its view model and gives the model callbacks to open or
 * close the authentication bottom sheet and show a snack message, so the model can drive these
 * controls without referencing the page.
 */
using ZALREVIA.Profile.ViewModels;

namespace ZALREVIA.Profile.Views;

public partial class SecureSettingsPage : ContentPage
{
    private SecureSettingsViewModel _viewModel;
    public SecureSettingsPage(SecureSettingsViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;
        _viewModel = viewModel;

        // Plain assignment replaces any callbacks the view model already held.
        viewModel.OpenAuthBottomSheet = ShowBottomSheetAuthenticate;
        viewModel.CloseAuthBottomSheet = CloseBottomSheetAuthenticate;
        viewModel.ShowSnackMessage = ShowSnackMessage;
    }

    private async void ShowSnackMessage(bool result, string message)
    {
        await BottomSnack.ShowSnackMessage(result, message, 2000);
    }

    private async void ShowBottomSheetAuthenticate()
    {
        await AuthBottomSheet.OpenBottomSheet(this);
    }

    private async void CloseBottomSheetAuthenticate()
    {
        await AuthBottomSheet.CloseBottomSheet();
    }
}
