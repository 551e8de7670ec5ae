/*
 * Binds the page to its view model and hands it delegates that open and close the authentication
 * bottom sheet in the XAML. Auth is rechecked on every appearance, and the keyboard is hidden on
 * leaving.
 */
using ZALREVIA.MyData.Src.Utils;
using ZALREVIA.MyData.Src.ViewModels.Main;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.Views;

namespace ZALREVIA.MyData.Src.Views.Main;

public partial class MyDataMainPage : ContentPage
{
    private MyDataMainViewModel _viewModel;

    public MyDataMainPage(MyDataMainViewModel viewModel)
    {
        InitializeComponent();

        _viewModel = viewModel;
        BindingContext = viewModel;
        // These delegates let the view model drive the sheet without referencing the page.
        _viewModel.OpenAuthBottomSheetAction = OpenAuthenticateSheet;
        _viewModel.CloseAuthBottomSheetAction = CloseAuthenticateSheet;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Runs on each return to the page, not only the first.
        _viewModel.CheckAuth();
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
        KeyboardHelper.HideKeyboard();
        base.OnDisappearing();
    }
}
