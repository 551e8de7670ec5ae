/*
 * Page that loads its XAML layout, then binds it to the supplied view model.
 */
namespace ZALREVIA.MyData.Src.Views.Dossiers.Details
{
    public partial class DossiersDetailsPage : ContentPage
    {

        public DossiersDetailsPage(DossiersDetailsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
