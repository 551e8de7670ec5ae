/*
 * Page for the linked companies list; it binds the view model it receives and has it load each
 * time it appears.
 */
namespace ZALREVIA.MyData.Src.Views.Bussinesses;

public partial class BussinessPage : ContentPage
{
    private readonly BussinessViewModel _viewModel;

    public BussinessPage(BussinessViewModel viewModel)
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
