/*
 * Binds the injected view model to this page and routes its snack-message requests to the page's
 * bottom snack control.
 */
using ZALREVIA.MPower.ViewModels;

namespace ZALREVIA.MPower.Views;

public partial class PowerDraftPage : ContentPage
{
    public PowerDraftPage(PowerDraftViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        // Assigning replaces any handler set before, so the view model reports only to the most
        // recently constructed page.
        viewModel.ShowSnackMessage = ShowSnackMessage;
    }

    private async void ShowSnackMessage(bool result, string message) => await BottomSnack.ShowSnackMessage(result, message, 2000);
}
