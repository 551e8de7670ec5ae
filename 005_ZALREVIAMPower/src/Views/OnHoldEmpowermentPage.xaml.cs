/*
 * Binds the injected view model as the page's data source and fades in the copy button over 250 ms
 * when it is tapped.
 */
using ZALREVIA.MPower.ViewModels;
using ZALREVIA.Payments.Utils;

namespace ZALREVIA.MPower.Views;

public partial class OnHoldEmpowermentPage : ContentPage
{
	public OnHoldEmpowermentPage(OnHoldEmpowermentsViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}

    private void Copy_OnTapped(object sender, TappedEventArgs e)
    {
        Animations.FadeIn(CopyButton, 250);
    }
}
