/*
 * Page bound to an injected vehicles view model that, whenever shown, awaits the model's appearing
 * routine.
 */
using ZALREVIA.MyData.Src.ViewModels.Vehicles;

namespace ZALREVIA.MyData.Src.Views.Vehicles;

public partial class VehiclesPage : ContentPage
{
    private VehiclesViewModel _viewModel;

    public VehiclesPage(VehiclesViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // Kept in a field so OnAppearing can reach the view model without casting BindingContext.
        _viewModel = viewModel;
    }

    protected async override void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            await _viewModel.OnAppearing();
        }
        catch (Exception ex)
        {

        }
    }
}
