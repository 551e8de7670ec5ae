/*
 * Shows the confirmation page and binds its XAML to the view model passed in by the caller.
 */
using ZALREVIA.Compensation.ViewModels;

namespace ZALREVIA.Compensation.Views;

public partial class CompensationConfirmationPage : ContentPage
{
    private readonly CompensationConfirmationViewModel _viewModel;

    public CompensationConfirmationPage(CompensationConfirmationViewModel viewModel)
    {
        InitializeComponent();
        // Set after InitializeComponent, so the bindings in the loaded XAML resolve against this
        // view model.
        BindingContext = viewModel;
        _viewModel = viewModel;
    }
}
