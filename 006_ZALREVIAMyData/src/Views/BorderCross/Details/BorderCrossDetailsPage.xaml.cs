
/*
 * Builds the page from its XAML, then binds its controls to the view model passed to the
 * constructor.
 */
namespace ZALREVIA.MyData.Src.Views.BorderCross.Details;

public partial class BorderCrossDetailsPage : ContentPage
{

    public BorderCrossDetailsPage(BorderCrossDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

    }
}
