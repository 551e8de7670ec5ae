/*
 * Creates the vehicle details page, loading its XAML and binding it to the supplied view model.
 */
using ZALREVIA.MyData.Views.Vehicles.Details;

namespace ZALREVIA.MyData.Views.Vehicles.Details;
public partial class VehicleDetailsPage : ContentPage
{
    public VehicleDetailsPage(VehicleDetailsViewMoel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
