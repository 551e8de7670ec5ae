using ZALREVIA.Payments.ViewModels.BankAccounts;

namespace ZALREVIA.Payments.Views.BankAccounts;

public partial class SearchBankAccountsPage : ContentPage
{
    public SearchBankAccountsPage(SearchBankAccountsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // The view model shows a pending result (an account added, moved or removed) for a while.
        viewModel.ShowToast = async () =>
        {
            Toast.IsVisible = true;
            await Task.Delay(3000);
            Toast.IsVisible = false;
        };
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        ((SearchBankAccountsViewModel)BindingContext).ShowToastMessage();
    }
}
