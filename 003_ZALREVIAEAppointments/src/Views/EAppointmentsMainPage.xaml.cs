/*
 * Hosts the main appointments screen and gives its view model callbacks to switch the toggle
 * control to its second section and to open or close the authentication bottom sheet. On each
 * appearance it asks the view model to check authentication.
 */
using ZALREVIA.EAppointments.ViewModels;

namespace ZALREVIA.EAppointments.Views;

public partial class EAppointmentsMainPage : ContentPage
{
    private MainPageViewModel _viewModel;


    public EAppointmentsMainPage(MainPageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;

		_viewModel = viewModel;
		_viewModel.SelectSecondTab = new Action(SetSecondTab);
		_viewModel.OpenAuthBottomSheetAction = OpenAuthenticateSheet;
		_viewModel.CloseAuthBottomSheetAction = CloseAuthenticateSheet;
	}

    protected override void OnAppearing()
    {
        base.OnAppearing();

        _viewModel.CheckIfNotAuthShowPopup();
    }

    private async void SetSecondTab()
    {
        ToggleView._isFirstSection = true;
        // The flag is set first. After a half-second delay, the second-section tap handler is
        // invoked as if it had been tapped, with a null sender and a null parameter.
        await Task.Delay(500);
        ToggleView.SecondSection_OnTapped(null, new TappedEventArgs(null));
    }

    private async Task OpenAuthenticateSheet()
    {
        await AuthBottomSheet.OpenBottomSheet(null);
    }

    private async Task CloseAuthenticateSheet()
    {
        await AuthBottomSheet.CloseBottomSheet();
    }
} 
