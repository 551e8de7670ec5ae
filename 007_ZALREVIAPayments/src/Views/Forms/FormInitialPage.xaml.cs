/*
 * Hosts a page bound to the forms view model and hands it delegates that open and close the
 * authentication bottom sheet, so the view model can drive the sheet without touching the view.
 * While visible, the page sets the shared tab bar background from a theme-dependent resource.
 */
using ZALREVIA.Payments.ViewModels.Forms;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Shared.Views;

namespace ZALREVIA.Payments.Views.Forms;

public partial class FormInitialPage : ContentPage
{
    public FormInitialPage(FormsInitialViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;

        // Until these assignments run, the view model cannot open or close the sheet.
        viewModel.OpenAuthBottomSheetAction = OpenAuthenticateSheet;
        viewModel.CloseAuthBottomSheetAction = CloseAuthenticateSheet;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (Application.Current.RequestedTheme == AppTheme.Dark)
        {
            // If the resource key is missing, the tab bar color stays unchanged.
            if (Application.Current.Resources.TryGetValue("PayGreen2Dark", out var value))
                ZALREVIA.Shared.Constants.ColorConstants.TabBarBackgroundColor = (Color)value;
        }
        else
        {
            if (Application.Current.Resources.TryGetValue("PayGreenLight", out var colorValue))
                ZALREVIA.Shared.Constants.ColorConstants.TabBarBackgroundColor = (Color)colorValue;
        }
    }


    private async Task OpenAuthenticateSheet()
    {
        await AuthBottomSheet.OpenBottomSheet();
    }

    private async Task CloseAuthenticateSheet()
    {
        await AuthBottomSheet.CloseBottomSheet();
    }

    protected override void OnDisappearing()
    {
        // Undoes the color set in OnAppearing before the page leaves.
        ZALREVIA.Shared.Constants.ColorConstants.RestoreDefaultTabBarBackgroundColor();
        base.OnDisappearing();
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // The tap only starts the fade-in on Complete.
        ZALREVIA.Payments.Utils.Animations.FadeIn(Complete);
    }
}
