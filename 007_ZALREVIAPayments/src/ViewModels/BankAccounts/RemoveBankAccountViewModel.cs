using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using System.Threading.Tasks;

namespace ZALREVIA.Payments.ViewModels.BankAccounts;

public partial class RemoveBankAccountViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;

    public RemoveBankAccountViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    [RelayCommand]
    public async Task Back()
    {
        await _navigationService.GoBackAsync(1, true);
    }
    [RelayCommand]
    public void EliminateButtonClicked()
    {

    }

    [RelayCommand]
    public async Task CancelButtonClicked()
    {
        // Closes the dialog without animation, while Back pops one page with animation.
        await _navigationService.PopModalAsync(false);
    }
}
