/*
 * Shows the FAQs with its injected FaqsViewModel as binding context, and passes every OnAppearing
 * on to it.
 */
using ZALREVIA.Profile.ViewModels;

namespace ZALREVIA.Profile.Views;

public partial class FaqsPage : ContentPage
{
    private readonly FaqsViewModel _viewModel;

    public FaqsPage(FaqsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        _viewModel = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _viewModel.OnAppearing();
    }
}
