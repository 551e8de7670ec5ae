/*
 * Builds the control details page and binds its XAML to the injected view model.
 */
namespace ZALREVIA.MyData.Views.Controls.Details;


public partial class ControlDetailsPage : ContentPage
{
	public ControlDetailsPage(ControlDetailsViewModel viewModel)
	{
		this.InitializeComponent();

        this.BindingContext = viewModel;
	}
}
