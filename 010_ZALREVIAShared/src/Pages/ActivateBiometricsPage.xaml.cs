/*
 * Shows the biometrics activation screen: the constructor's view model becomes the binding
 * context, and each time the page appears it awaits that model's OnAppearing.
 */
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Shared.Pages;

public partial class ActivateBiometricsPage : ContentPage
{
    public ActivateBiometricsPage(ActivateBiometricsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
	
	protected override async void OnAppearing()
	{
		await (BindingContext as ActivateBiometricsViewModel).OnAppearing();
	}
}
