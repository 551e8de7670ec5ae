/*
 * Service list page bound to its injected ServiceListViewModel.
 */
using ZALREVIA.PublicServices.ViewModels;

namespace ZALREVIA.PublicServices.Views;

public partial class ServiceListPage : ContentPage
{
    public ServiceListPage(ServiceListViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
