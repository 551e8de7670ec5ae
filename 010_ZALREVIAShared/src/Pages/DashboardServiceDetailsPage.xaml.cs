/*
 * Page whose XAML bindings resolve against the view model handed to its constructor.
 */
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Shared.Pages;

public partial class DashboardServiceDetailsPage : ContentPage
{
	public DashboardServiceDetailsPage(DashboardServiceDetailsViewModel viewModel)
	{
		InitializeComponent();
        BindingContext = viewModel;
	}
}
