/*
 * Shows the onboarding slides, with the given view model as binding context.
 */
using ZALREVIA.Core.ViewModels;

namespace ZALREVIA.Core.Views;

public partial class OnboardingPage : ContentPage
{
    public OnboardingPage(OnboardingViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
