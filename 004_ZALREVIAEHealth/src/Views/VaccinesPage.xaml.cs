/*
 * Lists the child's doses from the VaccinesViewModel it binds to.
 */
using ZALREVIA.EHealth.ViewModels;

namespace ZALREVIA.EHealth.Views;

public partial class VaccinesPage : ContentPage
{
    public VaccinesPage(VaccinesViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
