/*
 * Binds the salary providers page to SalaryProvidersViewModel; each time the list reaches its
 * remaining-items threshold, the view model loads its next page.
 */
using ZALREVIA.Payments.ViewModels.BankAccounts;

namespace ZALREVIA.Payments.Views.BankAccounts;

public partial class SalaryProvidersPage : ContentPage
{
    public SalaryProvidersPage(SalaryProvidersViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    void OnRemainingItemsThresholdReached(object sender, EventArgs e) => ((SalaryProvidersViewModel)BindingContext).LoadNextPage();
}
