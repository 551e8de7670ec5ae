/*
 * Page code-behind whose view model arrives through the constructor.
 */
namespace ZALREVIA.PublicServices.Views;

using ZALREVIA.PublicServices.ViewModels;

public partial class MyRequestsPage : ContentPage
{
#region Constructor
	public MyRequestsPage(MyRequestViewModel viewModel)
	{
		InitializeComponent();
		// Set after InitializeComponent so the XAML bindings use this view model.
		BindingContext = viewModel;
	}
#endregion
}
