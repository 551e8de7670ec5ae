/*
 * Builds the page from its XAML markup, then binds all its controls to the view model it receives.
 */
using ZALREVIA.Core.ViewModels;

namespace ZALREVIA.Core.Views;

public partial class MobiSignAuthenticationPage : ContentPage
{
    private readonly MobiSignAuthenticationViewModel _viewModel;

    public MobiSignAuthenticationPage(MobiSignAuthenticationViewModel viewModel)
    {
        InitializeComponent();
        _viewModel = viewModel;
        // Assigned after InitializeComponent, so the XAML bindings resolve against this view
        // model.
        BindingContext = viewModel;
    }
}
