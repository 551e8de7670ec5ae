/*
 * Binds the page to its injected view model and hands each appearance on to the model's
 * OnAppearing, which is awaited after the base handler runs.
 */
namespace ZALREVIA.MyData.Src.Views.FiscalSituation;

public partial class FiscalSituationPage : ContentPage
{
    private readonly FiscalSituationViewModel _viewModel;

    public FiscalSituationPage(FiscalSituationViewModel viewModel)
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
