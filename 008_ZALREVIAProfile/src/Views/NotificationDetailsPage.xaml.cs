/*
 * Binds a notification details view model to this page and hands it two callbacks, one for
 * scrolling to the bottom and one for showing a snack message, so the view model can trigger those
 * UI actions.
 */
using ZALREVIA.Profile.ViewModels;

namespace ZALREVIA.Profile.Views;

public partial class NotificationDetailsPage : ContentPage
{
    private NotificationDetailsViewModel _viewModel;

    public NotificationDetailsPage(NotificationDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        _viewModel = viewModel;

        // These delegates capture this page, so the view model can call back into it for as long
        // as it holds them.
        _viewModel.ScrollToBottom = ScrollToBottom;
        _viewModel.ShowSnackMessage = ShowSnackMessage;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Returns to the top without animation each time the page appears.
        NotificationDetailsScrollView.ScrollToAsync(0, 0, false);
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        _viewModel.ActionsOpen = false;
    }

    private async void ScrollToBottom()
    {
        if (NotificationDetailsScrollView != null)
        {
            await NotificationDetailsScrollView.ScrollToAsync(0, NotificationDetailsScrollView.Height, true);
        }
    }

    private async void ShowSnackMessage(bool result, string message)
    {
        await BottomSnack.ShowSnackMessage(result, message, 2000);
    }
}
