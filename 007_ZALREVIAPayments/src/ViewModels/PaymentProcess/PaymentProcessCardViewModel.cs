/*
 * Exposes a single back command that delegates to the navigation service supplied through the
 * constructor.
 */
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Payments.ViewModels.PaymentProcess;

public partial class PaymentProcessCardViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;

    public PaymentProcessCardViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    /// <summary>
    /// The CommunityToolkit generator turns this method into a BackCommand property, which is why
    /// the class is declared partial.
    /// </summary>
    [RelayCommand]
    public async Task Back()
    {
        await _navigationService.GoBackAsync(1, true);
    }
}
