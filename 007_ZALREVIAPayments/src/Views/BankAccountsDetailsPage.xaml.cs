/*
 * The details page of a bank account, bound to the BankAccountsDetailsViewModel it receives
 * through injection.
 */
using ZALREVIA.Payments.ViewModels.BankAccounts;

namespace ZALREVIA.Payments.Views;

public partial class BankAccountsDetailsPage : ContentPage
{
    public BankAccountsDetailsPage(BankAccountsDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
