/*
 * Details page of one child, bound to the view model it receives.
 */
namespace ZALREVIA.MyData.Src.Views.Childrens.Details;

public partial class ChildrensDetailsPage : ContentPage
{
    public ChildrensDetailsPage(ChildrensDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
