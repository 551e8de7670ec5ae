/*
 * The card payment page, bound to the PaymentProcessCardViewModel that injection passes to its
 * constructor.
 */
using ZALREVIA.Payments.ViewModels.PaymentProcess;

namespace ZALREVIA.Payments.Views.PaymentProcess;

public partial class PaymentProcessCardPage : ContentPage
{
    public PaymentProcessCardPage(PaymentProcessCardViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
