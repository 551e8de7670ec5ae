/*
 * Lets the user turn on biometric unlock after choosing a PIN, or skip it, and then leaves the
 * screen by the route the navigation query asked for. OnAppearing records whether the device
 * offers face authentication, and Activate sets the biometric preference only after a successful
 * prompt.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Plugin.Fingerprint.Abstractions;
using ZALREVIA.Shared.Constants;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Interfaces.Services;

namespace ZALREVIA.Shared.ViewModels;

/// <summary>
/// Offers biometric unlock after a PIN is set, then ends the flow as RegisterPinViewModel would.
/// </summary>
public partial class ActivateBiometricsViewModel : BaseViewModel, IQueryAttributable
{
    [ObservableProperty]
    private bool isFaceIdAvailable;

    private bool _backRequired;
    private string _onSuccessRedirectTo;

    private readonly INavigationService _navigationService;
    private readonly IPinService _pinService;

    public ActivateBiometricsViewModel(INavigationService navigationService, IPinService pinService)
    {
        _navigationService = navigationService;
        _pinService = pinService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Missing keys mean no back step and no redirect. A Back value that is present but not a
        // bool throws on the cast.
        _backRequired = query.TryGetValue("Back", out var back) && (bool)back;
        _onSuccessRedirectTo = query.TryGetValue("OnSuccessRedirectTo", out var route) ? (string)route : null;
    }

    public async Task OnAppearing()
    {
        // True only for face authentication; fingerprint or no biometrics give false.
        IsFaceIdAvailable = await _pinService.GetBioAuthenticationType() == AuthenticationType.Face;
    }

    [RelayCommand]
    private async Task Activate()
    {
        // A failed or cancelled prompt leaves the user on this screen and the preference
        // unchanged.
        if (await _pinService.RequestBiometricsAsync())
        {
            Preferences.Set(SharedPreferenceNames.BiometricAuthAvailable, true);
            await Continue();
        }
    }

    [RelayCommand]
    private async Task Continue()
    {
        // Precedence is going back first, then the requested route, then the dashboard as an
        // absolute root route.
        if (_backRequired)
            await _navigationService.GoBackAsync(1, true);
        else if (!string.IsNullOrEmpty(_onSuccessRedirectTo))
            await _navigationService.GoToAsync(_onSuccessRedirectTo, true);
        else
            await _navigationService.GoToAsync("//DashboardPage", true);
    }
}
