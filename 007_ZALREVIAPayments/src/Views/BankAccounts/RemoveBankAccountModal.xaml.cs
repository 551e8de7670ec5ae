/*
 * Loads the page's XAML layout and binds it to the view model supplied through its constructor.
 */
using ZALREVIA.Payments.ViewModels.BankAccounts;

namespace ZALREVIA.Payments.Views.BankAccounts;

public partial class RemoveBankAccountModal : ContentPage
{
	public RemoveBankAccountModal(RemoveBankAccountViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}
}
