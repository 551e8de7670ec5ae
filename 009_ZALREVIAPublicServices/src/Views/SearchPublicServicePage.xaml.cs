/*
 * Search page bound to its injected SearchPublicServiceViewModel.
 */
using ZALREVIA.PublicServices.ViewModels;

namespace ZALREVIA.PublicServices.Views;

public partial class SearchPublicServicePage : ContentPage
{
    public SearchPublicServicePage(SearchPublicServiceViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
