/*
 * Binds the page to the injected view model, reloads its IBAN list whenever the page appears, and
 * reruns validation on radio changes.
 */
using ZALREVIA.Compensation.Models;

namespace ZALREVIA.Compensation.ViewModels;

public partial class CompensationAccountsPage : ContentPage
{
	private readonly CompensationAccountsViewModel _viewModel;
	public CompensationAccountsPage(CompensationAccountsViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
		_viewModel = viewModel;
	}

	/// <summary>
	/// Runs on every appearance, so returning to the page reloads the list.
	/// </summary>
	protected override async void OnAppearing()
	{
		try
		{
			IsBusy = true;
			await _viewModel.GetIbanList();
			IsBusy = false;
		}
		catch (Exception e)
		{
			Console.WriteLine(e);
		}
	}

	private void RadioButton_OnCheckedChanged(object sender, CheckedChangedEventArgs e)
	{
		_viewModel.Validate();
	}
}
