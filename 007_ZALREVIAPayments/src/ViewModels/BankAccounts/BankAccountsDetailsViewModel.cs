/*
 * Holds the EnrollmentModel received under "model" and passes the same object, under the same key,
 * to the edit page or to the remove modal.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Models;
using ZALREVIA.Payments.Views.BankAccounts;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Payments.ViewModels.BankAccounts;

/// <summary>
/// One account that receives payments ("model"): where the money comes from and the account; it
/// can be moved to another account or removed.
/// </summary>
public partial class BankAccountsDetailsViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;

    [ObservableProperty]
    EnrollmentModel model;

    public BankAccountsDetailsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("model", out var model))
            Model = (EnrollmentModel)model;
    }

    /// <summary>
    /// Given "model", the edit page switches to edit mode, and after saving it goes back two pages,
    /// past this one.
    /// </summary>
    [RelayCommand]
    public async Task Edit() =>
        await _navigationService.GoToAsync("BankAccountEditOrAddPage", new Dictionary<string, object> { { "model", Model } });

    [RelayCommand]
    public async Task Remove() =>
        await _navigationService.PushModalAsync<RemoveBankAccountModal>(new Dictionary<string, object> { { "model", Model } });

    [RelayCommand]
    public async Task Back() => await _navigationService.GoBackAsync(1, true);
}
