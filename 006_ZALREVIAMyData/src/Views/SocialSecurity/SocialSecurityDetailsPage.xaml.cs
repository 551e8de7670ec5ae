/*
 * Builds the page from XAML and binds it to the view model passed in by the caller.
 */
namespace ZALREVIA.MyData.Src.Views.SocialSecurity;

public partial class SocialSecurityDetailsPage : ContentPage
{
    SocialSecurityDetailsViewModel _viewModel;

    public SocialSecurityDetailsPage(SocialSecurityDetailsViewModel viewModel)
	{
		InitializeComponent();

        _viewModel = viewModel;

        // Set after InitializeComponent, so bindings declared in the XAML resolve against this
        // view model.
        BindingContext = viewModel;
    }
}
