namespace ZALREVIA.Payments.Views.PaymentProcess;

public partial class PaymentProcessMainPage : ContentPage
{
	public PaymentProcessMainPage()
	{
		InitializeComponent();

		// Width is only known after layout, so size Avatar on resize.
		this.SizeChanged += (s, e) =>
		{
			// E.g. a 400-unit-wide page gives a 60-unit avatar.
			Avatar.WidthRequest = this.Width * 0.15; // 15% of full width
		};
	}
}
