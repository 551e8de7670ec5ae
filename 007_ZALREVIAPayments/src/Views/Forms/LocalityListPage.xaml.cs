/*
 * The locality list page, bound to the LocalitiesListViewModel it receives through injection.
 */
using ZALREVIA.Payments.ViewModels.Forms;

namespace ZALREVIA.Payments.Views.Forms;

public partial class LocalityListPage : ContentPage
{
    public LocalityListPage(LocalitiesListViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
