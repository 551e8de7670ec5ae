/*
 * Confirms and performs removal of a bank account passed in through modal query attributes, then
 * closes the modal and steps back, leaving a toast message in the shared data store under
 * "ShowToast".
 */
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using System.Threading.Tasks;

namespace ZALREVIA.Payments.ViewModels.BankAccounts;

public partial class RemoveBankAccountViewModel : BaseViewModel, IModalQueryAttributable
{
    private readonly INavigationService _navigationService;
    private readonly BankAccountService _service = new BankAccountService();
    private EnrollmentModel _model;

    public RemoveBankAccountViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    [RelayCommand]
    public async Task Back()
    {
        await _navigationService.GoBackAsync(1, true);
    }
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // ApplyQueryAttributes must run with a "model" entry before EliminateButtonClicked, which
        // reads _model. A value of another type makes the cast throw.
        if (query.TryGetValue("model", out var model))
            _model = (EnrollmentModel)model;
    }

    /// <summary>
    /// Removes the account's association (a salary's from its employer, a social payment's from
    /// CNAS) and goes back to the accounts list, which shows the result.
    /// </summary>
    [RelayCommand]
    public async Task EliminateButtonClicked()
    {
        IsBusy = true;
        // IsSalaryAccount picks the service call. Either call returns whether the removal
        // succeeded, which selects the translated Updated text or "failed".
        var removed = _model.IsSalaryAccount ? await _service.DeleteSalaryBankAccount(_model) : await _service.DeleteEnrollment(_model);
        IsBusy = false;
        DataStorageSingleton.Instance.Put("ShowToast", removed ? Translations.Updated : "failed");
        // The modal is popped first, and then one page is popped from the regular navigation
        // stack.
        await _navigationService.PopModalAsync(false);
        await _navigationService.GoBackAsync(1, true);
    }

    [RelayCommand]
    public async Task CancelButtonClicked()
    {
        await _navigationService.PopModalAsync(false);
    }
}
