/*
 * Binds the page to its view model and gives the view model a delegate that opens the confirm
 * bottom sheet; the tap handlers fade in the tapped button.
 */
using ZALREVIA.Payments.Utils;
using ZALREVIA.MPower.ViewModels;

namespace ZALREVIA.MPower.Views;

public partial class SignedPowerPage
{
    public SignedPowerPage(SignedPowerViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        
        // Lets the view model open the confirm sheet without holding a reference to the page.
        viewModel.OpenTryAgainDialog = OpenConfirmDialog;
    }
    
    private void Copy_OnTapped(object sender, TappedEventArgs e)
    {
        Animations.FadeIn(CopyButton);
    }

    private async void CloseConfirm_OnTapped(object sender, TappedEventArgs e)
    {
        Animations.FadeIn(ConfirmCloseButton);
        // Gives the fade 250 ms to play before the sheet closes.
        await Task.Delay(250);
        await ConfirmBottomSheet.CloseBottomSheet();
    }

    private async void OpenConfirmDialog()
    {
        await ConfirmBottomSheet.OpenBottomSheet();
    }
}
