using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Core.ViewModels;

/// <summary>
/// Sign-in with the mobile signature; a user with no PIN yet is sent to set one.
/// </summary>
public partial class MobiSignAuthenticationViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;
    private readonly IAuthenticationService _authenticationService;

    [ObservableProperty]
    private bool isLoading;

    public MobiSignAuthenticationViewModel(INavigationService navigationService, IAuthenticationService authenticationService)
    {
        _navigationService = navigationService;
        _authenticationService = authenticationService;
    }

    [RelayCommand]
    private async Task Authenticate()
    {
        IsLoading = true;
        var (status, _) = await _authenticationService.Authenticate();
        IsLoading = false;

        // A failed sign-in leaves the page open for another try.
        if (!status)
            return;

        if (string.IsNullOrEmpty(await SecureStorage.GetAsync("pinHash")))
            await _navigationService.GoToAsync("//RegisterPinPage", true);
        else
            await _navigationService.GoBackAsync();
    }

    [RelayCommand]
    private async Task Back()
    {
        await _navigationService.GoBackAsync();
    }
}
