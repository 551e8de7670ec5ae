/*
 * The bank list page, bound to the BanksPageViewModel it receives through injection.
 */
using ZALREVIA.Payments.ViewModels.BankAccounts;

namespace ZALREVIA.Payments.Views.BankAccounts;

public partial class BanksPage : ContentPage
{
    public BanksPage(BanksPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
