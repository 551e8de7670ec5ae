/*
 * Page for the minor children list; it binds the view model it receives and has it load each time
 * it appears.
 */
namespace ZALREVIA.MyData.Src.Views.Childrens;

public partial class ChildrensPage : ContentPage
{
    private readonly ChildrensViewModel _viewModel;

    public ChildrensPage(ChildrensViewModel viewModel)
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
