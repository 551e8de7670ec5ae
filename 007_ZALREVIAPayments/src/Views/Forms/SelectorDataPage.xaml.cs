/*
 * Shows a XAML-defined form page whose bindings read from the view model handed to its
 * constructor.
 */
using ZALREVIA.Payments.ViewModels.Forms;

namespace ZALREVIA.Payments.Views.Forms
{
    public partial class SelectorDataPage : ContentPage
    {
        public SelectorDataPage(SelectorDataViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
