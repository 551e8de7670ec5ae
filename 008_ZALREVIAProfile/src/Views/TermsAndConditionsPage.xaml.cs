/*
 * Shows the terms, bound to the injected TermsAndConditionsViewModel.
 */
using ZALREVIA.Profile.ViewModels;

namespace ZALREVIA.Profile.Views;

public partial class TermsAndConditionsPage : ContentPage
{
    public TermsAndConditionsPage(TermsAndConditionsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
