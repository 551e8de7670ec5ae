/*
 * Page for the fines list; it binds the view model it receives and awaits its OnAppearing each
 * time the page comes into view.
 */
namespace ZALREVIA.MyData.Src.Views.Contraventions;

public partial class ContraventionsPage : ContentPage
{
    private readonly ContraventionsViewModel _viewModel;

    public ContraventionsPage(ContraventionsViewModel viewModel)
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
