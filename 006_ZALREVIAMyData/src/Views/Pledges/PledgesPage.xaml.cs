/*
 * Binds the page to its injected view model and, each time it appears, lets the model load pledges
 * if it holds none yet.
 */
namespace ZALREVIA.MyData.Src.Views.Pledges;

public partial class PledgesPage : ContentPage
{
    private readonly PledgesViewModel _viewModel;

    public PledgesPage(PledgesViewModel viewModel)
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
