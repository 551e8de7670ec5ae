using ZALREVIA.Compensation.ViewModels;

namespace ZALREVIA.Compensation.Views;

public partial class CompensationMainPage : ContentPage
{
    private readonly CompensationMainViewModel _viewModel;

    public CompensationMainPage(CompensationMainViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        _viewModel = viewModel;
    }

    /// <summary>
    /// The companies and their applications are read each time the page shows; with no stored
    /// company the view model closes the page.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await _viewModel.LoadData();
    }
}
