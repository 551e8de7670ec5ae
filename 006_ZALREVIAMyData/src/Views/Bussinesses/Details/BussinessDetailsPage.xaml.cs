/*
 * Details page of one company, bound to the view model it receives.
 */
namespace ZALREVIA.MyData.Src.Views.Bussinesses.Details;

public partial class BussinessDetailsPage : ContentPage
{
    public BussinessDetailsPage(BussinessDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
