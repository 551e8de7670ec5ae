using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.MPower.ViewModels;

/// <summary>
/// The new power wizard's first step: the person who gives the power, then the type and the
/// empowered party in the second step.
/// </summary>
public partial class NewPowerViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;

    [ObservableProperty]
    string nameSurname;

    [ObservableProperty]
    string userIdnp;

    public NewPowerViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
        LoadUser();
    }

    private async Task LoadUser()
    {
        UserIdnp = await SecureStorage.GetAsync("nameIdentifier") ?? string.Empty;
        NameSurname = (await SecureStorage.GetAsync("firstName") ?? string.Empty) + " " + (await SecureStorage.GetAsync("lastName") ?? string.Empty);
    }

    [RelayCommand]
    async Task Continue()
    {
        await _navigationService.GoToAsync("NewPowerStep2Page", true);
    }

    [RelayCommand]
    async Task Back()
    {
        await _navigationService.GoBackAsync();
    }
}
