/*
 * Builds the page's XAML-defined controls, then binds them to the view model passed into the
 * constructor.
 */
using ZALREVIA.MPower.ViewModels;

namespace ZALREVIA.MPower.Views;

public partial class EPowerMainPage : ContentPage
{
    public EPowerMainPage(EPowerMainPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
