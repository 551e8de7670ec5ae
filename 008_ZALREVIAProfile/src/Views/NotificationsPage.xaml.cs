/*
 * Shows the notifications with its injected NotificationsViewModel as binding context, and
 * forwards every OnAppearing to it.
 */
using ZALREVIA.Profile.ViewModels;

namespace ZALREVIA.Profile.Views;

public partial class NotificationsPage : ContentPage
{
    private readonly NotificationsViewModel _viewModel;

    public NotificationsPage(NotificationsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        _viewModel = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _viewModel.OnAppearing();
    }
}
