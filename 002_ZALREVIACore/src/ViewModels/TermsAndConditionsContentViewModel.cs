using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Constants;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Core.ViewModels;

/// <summary>
/// Accepting the terms is stored, so the loading page skips onboarding from then on.
/// </summary>
public partial class TermsAndConditionsContentViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;

    public TermsAndConditionsContentViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    [RelayCommand]
    private async Task Accept()
    {
        Preferences.Set(SharedPreferenceNames.TermsAndConditionsAccepted, true);
        await _navigationService.GoToAsync("//DashboardPage", true);
    }
}
