/*
 * Binds the signature details page to its view model and gives the view model a callback that
 * scrolls the page's scroll view down.
 */
using ZALREVIA.Profile.ViewModels.SecureSettings;

namespace ZALREVIA.Profile.Views.SecureSettings;

public partial class ElectronicSignatureDetailsPage : ContentPage
{
    public ElectronicSignatureDetailsPage(ElectronicSignatureDetailsViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;

        // The view model calls this delegate to scroll the view.
        viewModel.ScrollToBottom = ScrollToBottom;
    }

    private async void ScrollToBottom()
    {
        if (SignatureDetailsScrollView != null)
        {
            // Animates to a vertical offset equal to the scroll view's own height.
            await SignatureDetailsScrollView.ScrollToAsync(0, SignatureDetailsScrollView.Height, true);
        }
    }
}
