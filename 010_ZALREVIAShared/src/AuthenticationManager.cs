using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.Shared;

/// <summary>
/// Asks the user to sign in again when a request answers 401 and the token refresh fails.
/// </summary>
public class AuthenticationManager
{
    /// <summary>
    /// Set by the app once built, so code outside DI can reach its services.
    /// </summary>
    public static MauiApp ZalreviaApp { get; set; }

    /// <summary>
    /// True while the sign-in popup is open, so concurrent 401s do not open a second one.
    /// </summary>
    public static bool isShowedPopup { get; set; }

    public static AuthenticationManager Instance => ZalreviaApp.Services.GetRequiredService<AuthenticationManager>();

    private readonly INavigationService _navigationService;
    private readonly IAuthenticationService _authenticationService;

    public AuthenticationManager(INavigationService navigationService, IAuthenticationService authenticationService)
    {
        _navigationService = navigationService;
        _authenticationService = authenticationService;
    }

    /// <summary>
    /// True when the user agreed and the sign-in succeeded.
    /// </summary>
    public async Task<bool> ShowAuthenticationPopUp()
    {
        try
        {
            if (!await _navigationService.OpenSimpleConfirmationPopupAsync(Translations.Authentication, Translations.Authentication,
                    Translations.Cancel, false, Translations.ServiceAuthenticateDescription))
                return false;

            return (await _authenticationService.Authenticate()).Item1;
        }
        finally
        {
            isShowedPopup = false;
        }
    }
}
