/*
 * Builds the page from its XAML and binds all its controls to the view model passed to the
 * constructor.
 */
using ZALREVIA.PublicServices.ViewModels;

namespace ZALREVIA.PublicServices.Views;

public partial class MyRequestDetailPage : ContentPage
{
    public MyRequestDetailPage(MyRequestDetailViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
