/*
 * Binds the page to its injected view model and, each time it appears, lets the model load its
 * records if it holds none yet.
 */
namespace ZALREVIA.MyData.Src.Views.Dossiers;

public partial class DossiersPage : ContentPage
{
    private readonly DossiersViewModel _viewModel;

    public DossiersPage(DossiersViewModel viewModel)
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
