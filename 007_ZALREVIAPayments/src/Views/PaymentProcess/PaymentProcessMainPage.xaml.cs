/*
 * Sets up the payment page: the constructor binds the view model, gives it callbacks that open and
 * close the card-type bottom sheet, and resizes the avatar on each size change. Every appearance
 * awaits the view model's card-payment prohibition check.
 */
using ZALREVIA.Payments.ViewModels.PaymentProcess;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Views;

namespace ZALREVIA.Payments.Views.PaymentProcess;

public partial class PaymentProcessMainPage : ContentPage
{
    private readonly PaymentProcessMainViewModel _viewModel;
    public PaymentProcessMainPage(PaymentProcessMainViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;
        _viewModel = viewModel;
        OtherMethods.Text = Translations.OtherMethods + ":";
						
        // The view model shows or hides the sheet by invoking these delegates.
        _viewModel.OpenCardTypeBottomSheet = ShowBottomSheetForSelectCardType;
        _viewModel.CloseCardTypeBottomSheet = CloseBottomSheetForSelectCardType;

		// Width is set only after layout, so sizing happens here.
		this.SizeChanged += (s, e) =>
		{
			Avatar.WidthRequest = this.Width * 0.15; // 15% of full width
		};
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await _viewModel.IsCardPaymentProhibited();
    }

    private async void ShowBottomSheetForSelectCardType()
    {
        await this.CardTypeBottomSheet.OpenBottomSheet();
    }    
    private async void CloseBottomSheetForSelectCardType()
    {
        await this.CardTypeBottomSheet.CloseBottomSheet();
    }
}
