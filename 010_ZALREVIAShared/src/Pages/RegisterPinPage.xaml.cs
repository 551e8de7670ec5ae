/*
 * Hosts the PIN registration screen with a view model supplied by DI, and tells that view model
 * each time the page appears.
 */
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Shared.Pages;

public partial class RegisterPinPage : ContentPage
{
    public RegisterPinPage(RegisterPinViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        (BindingContext as RegisterPinViewModel).OnAppearing();
    }
}
