/*
 * Shows the company information page, backed by the view model passed in through the constructor.
 */
using ZALREVIA.Compensation.ViewModels;

namespace ZALREVIA.Compensation.Views;

public partial class CompensationCompanyInformationPage : ContentPage
{
    private readonly CompensationCompanyInformationViewModel _viewModel;
	public CompensationCompanyInformationPage(CompensationCompanyInformationViewModel viewModel)
	{
		InitializeComponent();
        // Bindings without an explicit source resolve against this view model.
        BindingContext = viewModel;
        _viewModel = viewModel;
    }
}
