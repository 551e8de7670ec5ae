/*
 * Shows a content page whose XAML bindings use the injected view model.
 */
namespace ZALREVIA.MyData.Src.Views.Permits.Details;

public partial class PermitsDetailsPage : ContentPage
{
	public PermitsDetailsPage(PermitsDetailsViewModel viewModel)
	{
		InitializeComponent();

		BindingContext = viewModel;
	}
}
