/*
 * Shows the region list page, using the view model passed to its constructor as its binding
 * context.
 */
using ZALREVIA.Payments.ViewModels.Forms;
using Microsoft.Maui.Controls;

namespace ZALREVIA.Payments.Views.Forms;

public partial class RegionListPage : ContentPage
{
	public RegionListPage(RegionsListViewModel viewModel)
	{
		InitializeComponent();
        BindingContext = viewModel;
    }
}
