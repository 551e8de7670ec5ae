/*
 * Binds the pay-ins page to PayinViewModel, and asks it for another page each time the list
 * reaches its remaining-items threshold.
 */
using ZALREVIA.Payments.ViewModels.BankAccounts;

namespace ZALREVIA.Payments.Views.BankAccounts;

public partial class PayinsPage : ContentPage
{
    public PayinsPage(PayinViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    void OnRemainingItemsThresholdReached(object sender, EventArgs e) => ((PayinViewModel)BindingContext).LoadNextPage();
}
