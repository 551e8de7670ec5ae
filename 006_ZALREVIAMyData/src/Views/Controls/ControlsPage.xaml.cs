/*
 * Page for the state inspections; it binds the view model it receives and has it load each time it
 * appears.
 */
namespace ZALREVIA.MyData.Src.Views.Controls;

public partial class ControlsPage : ContentPage
{
    private readonly ControlsViewModel _viewModel;

    public ControlsPage(ControlsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = _viewModel = viewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await _viewModel.OnAppearing();
    }
}
