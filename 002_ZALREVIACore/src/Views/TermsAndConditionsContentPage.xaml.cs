/*
 * Shows the terms, with the given view model as binding context handling acceptance.
 */
using ZALREVIA.Core.ViewModels;

namespace ZALREVIA.Core.Views;

public partial class TermsAndConditionsContentPage : ContentPage
{
    public TermsAndConditionsContentPage(TermsAndConditionsContentViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
