/*
 * Binds the injected view model as this page's data and focuses the search view whenever the page
 * appears.
 */
namespace ZALREVIA.MPower.Views;

public partial class TypesOfPowersPage : ContentPage
{
	public TypesOfPowersPage(ViewModels.TypesOfPowersViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
		
		// Lets the view model clear and unfocus the search view without referencing the page.
		viewModel.ClearSearch = ClearSearch;


		MySearchView.Outline();
		MySearchView.ShoudOutline = true;
    }

	protected override void OnAppearing()
	{
		base.OnAppearing();

		MySearchView.DoFocus();
	}

	void ClearSearch()
	{
        MySearchView.ClearSearch();
        MySearchView.ClearFocus();
    }

}
