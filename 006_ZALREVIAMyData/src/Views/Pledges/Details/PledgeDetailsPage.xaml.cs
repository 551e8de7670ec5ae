/*
 * Builds the pledge details page from its XAML and binds it to the supplied view model.
 */
namespace ZALREVIA.MyData.Src.Views.Pledges.Details;

public partial class PledgeDetailsPage : ContentPage
{
    public PledgeDetailsPage(PledgeDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
