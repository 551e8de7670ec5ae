/*
 * Binds the page to MyCardsViewModel, passes each OnAppearing on, and lets the view model open and
 * close the card-type bottom sheet.
 */
using ZALREVIA.Profile.ViewModels;

namespace ZALREVIA.Profile.Views;

public partial class MyCardsPage : ContentPage
{
    private readonly MyCardsViewModel _viewModel;

    public MyCardsPage(MyCardsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        _viewModel = viewModel;
        // These two delegates let the view model drive CardTypeBottomSheet without a reference to
        // the page. The wrappers are async void, so the caller does not wait for the sheet
        // animation.
        _viewModel.OpenCardTypeBottomSheet = OpenCardTypeBottomSheet;
        _viewModel.CloseCardTypeBottomSheet = CloseCardTypeBottomSheet;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _viewModel.OnAppearing();
    }

    private async void OpenCardTypeBottomSheet()
    {
        await CardTypeBottomSheet.OpenBottomSheet();
    }

    private async void CloseCardTypeBottomSheet()
    {
        await CardTypeBottomSheet.CloseBottomSheet();
    }
}
