/*
 * Loads the page's XAML layout, then binds it to the given view model.
 */
namespace ZALREVIA.MyData.Src.Views.Contraventions.Details;

public partial class ContraventionDetailsPage : ContentPage
{
	public ContraventionDetailsPage(ContraventionDetailsViewModel viewModel)
	{
		InitializeComponent();
		// Set after InitializeComponent so XAML-created elements inherit it.
		BindingContext = viewModel;
	}
}
