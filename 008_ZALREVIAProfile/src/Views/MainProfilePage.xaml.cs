/*
 * Profile page that gives its view model four callbacks to open and close the authentication and
 * role-switching bottom sheets, so the view model can show sheets without referencing the page.
 * Each appearance refreshes the view model and resets scrolling to the top.
 */
using Microsoft.Maui.Controls;
using ZALREVIA.Profile.ViewModels;
using ZALREVIA.Shared.Views;

namespace ZALREVIA.Profile.Views;

public partial class MainProfilePage : ContentPage
{
	ProfileViewModel _viewModel;

	public MainProfilePage(ProfileViewModel viewModel)
	{
		InitializeComponent();
		this.BindingContext = viewModel;
		_viewModel = viewModel;

		_viewModel.OpenAuthBottomSheet = ShowBottomSheetAuthenticate;
		_viewModel.CloseAuthBottomSheet = CloseBottomSheetAuthenticate;

		_viewModel.OpenRolesBottomSheet = ShowBottomSheetRoleSwitching;
		_viewModel.CloseRolesBottomSheet = CloseBottomSheetRoleSwitching;
    }

    protected override void OnAppearing()
    {
		base.OnAppearing();
		_viewModel.OnAppearing();

		scroll.ScrollToAsync(0,0,false);
    }
    private async void ShowBottomSheetAuthenticate()
	{
		await AuthBottomSheet.OpenBottomSheet(this);
	}

	private async void CloseBottomSheetAuthenticate()
	{
		await AuthBottomSheet.CloseBottomSheet();
	}

	private async void ShowBottomSheetRoleSwitching()
	{
		await SwitchingBottomSheet.OpenBottomSheet(this);
	}

	private async void CloseBottomSheetRoleSwitching()
	{
		await SwitchingBottomSheet.CloseBottomSheet();
	}

	protected override bool OnBackButtonPressed()
    {
		_viewModel.Close();
		// Returning true consumes the back press, so the platform's default back navigation does
		// not run and the view model's Close handles it instead.
		return true;
    }

}
