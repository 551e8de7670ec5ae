/*
 * Shows the dose held by the VaccineDetailsViewModel it binds to.
 */
using ZALREVIA.EHealth.ViewModels;

namespace ZALREVIA.EHealth.Views;

public partial class VaccineDetailsPage : ContentPage
{
    public VaccineDetailsPage(VaccineDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
