/*
 * Binds the page to its injected view model and, each time it appears, lets the model load permits
 * if it holds none yet.
 */
namespace ZALREVIA.MyData.Src.Views.Permits;

public partial class PermitsPage : ContentPage
{
    private readonly PermitsViewModel _viewModel;

    public PermitsPage(PermitsViewModel viewModel)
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
