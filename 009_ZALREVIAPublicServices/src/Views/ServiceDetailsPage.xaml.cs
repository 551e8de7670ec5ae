/*
 * Builds the page from its XAML, then binds its controls to the view model it is given.
 */
using ZALREVIA.PublicServices.ViewModels;

namespace ZALREVIA.PublicServices.Views;

public partial class ServiceDetailsPage : ContentPage
{
    public ServiceDetailsPage(ServiceDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
