/*
 * Builds the page's XAML-defined content, then binds it to the details view model passed into the
 * constructor.
 */
using ZALREVIA.Compensation.ViewModels;

namespace ZALREVIA.Compensation.Views;

public partial class CompensationDetailsPage : ContentPage
{
    private readonly CompensationDetailsViewModel _viewModel;

    public CompensationDetailsPage(CompensationDetailsViewModel viewModel)
    {
        InitializeComponent();
        
        // XAML bindings resolve against this view model.
        BindingContext = viewModel;
        _viewModel = viewModel;
    }
}
