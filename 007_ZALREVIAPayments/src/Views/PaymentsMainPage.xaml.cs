/*
 * The Payments tab's page, bound to the PaymentsMainViewModel it receives through injection.
 */
using ZALREVIA.Payments.ViewModels;

namespace ZALREVIA.Payments.Views;

public partial class PaymentsMainPage : ContentPage
{
    public PaymentsMainPage(PaymentsMainViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
