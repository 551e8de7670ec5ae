/*
 * The page for a pay-in invoice's details, bound to the PayInInvoiceDetailsViewModel it is
 * constructed with.
 */
using ZALREVIA.Payments.ViewModels.PaymentsHistory;

namespace ZALREVIA.Payments.Views.PaymentsHistory;

public partial class PayinInvoiceDetailsPage : ContentPage
{
    public PayinInvoiceDetailsPage(PayInInvoiceDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
