/*
 * Code-behind for a two-tab page (citizen and business) whose view model drives the UI by calling
 * delegates that the constructor points at this page's methods, which switch tab states and
 * content visibility or open and close an authentication bottom sheet.
 */
using ZALREVIA.PublicServices.ViewModels;
using ZALREVIA.Shared.Views;


namespace ZALREVIA.PublicServices.Views;

public partial class PublicServicesMainPage : ContentPage
{
    private PublicServicesMainViewModel _viewModel;
    
    public PublicServicesMainPage(PublicServicesMainViewModel viewModel)
	{        
        InitializeComponent();
        BindingContext = viewModel;

        _viewModel = viewModel;

        // Shows the citizen tab first, called directly because the view model delegates are not
        // assigned yet.
        CitizenTabSelected();

        _viewModel.CitizenTabSelect = CitizenTabSelected;
        _viewModel.BusinessTabSelect = BusinessTabSelected;

        _viewModel.OpenAuthBottomSheet = ShowBottomSheetAuthenticate;
        _viewModel.CloseAuthBottomSheet = CloseBottomSheetAuthenticate;
    }

    private void CitizenTabSelected()
    {
        VisualStateManager.GoToState(CitizenTab, "Selected");
        VisualStateManager.GoToState(BusinessTab, "Unselected");

        CitizenContent.IsVisible = true;
        BusinessContent.IsVisible = false;
    }

    private void BusinessTabSelected()
    {
        VisualStateManager.GoToState(CitizenTab, "Unselected");
        VisualStateManager.GoToState(BusinessTab, "Selected");

        CitizenContent.IsVisible = false;
        BusinessContent.IsVisible = true;
    }

    /// <summary>
    /// Async void so it fits the view model's parameterless void delegate; the caller returns
    /// before the sheet finishes opening.
    /// </summary>
    private async void ShowBottomSheetAuthenticate()
    {
        await AuthBottomSheet.OpenBottomSheet(this);
    }

    private async void CloseBottomSheetAuthenticate()
    {
        await AuthBottomSheet.CloseBottomSheet();
    }
}
