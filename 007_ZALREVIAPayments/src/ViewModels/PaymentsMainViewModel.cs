using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Payments.ViewModels;

/// <summary>
/// The Payments tab: the way into each payment job.
/// </summary>
public partial class PaymentsMainViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;

    public PaymentsMainViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    /// <summary>
    /// Opens one of the part's pages by its route.
    /// </summary>
    [RelayCommand]
    public async Task Open(string route) => await _navigationService.GoToAsync(route);

}
