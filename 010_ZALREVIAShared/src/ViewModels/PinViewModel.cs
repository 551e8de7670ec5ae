/*
 * Runs the PIN unlock screen. CheckExistingPin sends users with no stored PIN hash to
 * registration; otherwise it tries biometrics when allowed. After a successful biometric check,
 * PinEntered or FingerAuthenticate, the user goes to a queued app link if there is one, and to the
 * dashboard if not. The hash loaded by CheckExistingPin is kept in a field that IsPinValid
 * compares against, so CheckExistingPin must run before any PIN is validated.
 */
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.AppLinks;
using ZALREVIA.Shared.Interfaces.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Accessibility;
using LocalizationResourceManager.Maui;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.Shared.ViewModels
{
    public partial class PinViewModel : BaseViewModel
    {
        ILocalizationResourceManager _localizationResourceManager;

        [ObservableProperty]
        private Func<string, bool> pinValidator;

        [ObservableProperty]
        private string validationError;

        [ObservableProperty]
        private bool biometricsAvailable;

        /// <summary>
        /// Filled only by CheckExistingPin from secure storage; null there means no PIN has been
        /// registered.
        /// </summary>
        private string _existingPinHash;

        private readonly INavigationService _navigationService;
        private readonly IPinService _pinService;
        private readonly IAppLinkCentre _appLinkCentre;
        private readonly ISemanticScreenReader _screenReader;

        public PinViewModel(INavigationService navigationService, IPinService pinService,
            IAppLinkCentre appLinkCentre, ISemanticScreenReader screenReader, ILocalizationResourceManager localizationResourceManager)
        {
            // The view calls this delegate to check each entered PIN. It reads _existingPinHash,
            // so it depends on CheckExistingPin having loaded the hash.
            PinValidator = IsPinValid;
            _navigationService = navigationService;
            _pinService = pinService;
            _appLinkCentre = appLinkCentre;
            _screenReader = screenReader;
            _localizationResourceManager = localizationResourceManager;
        }

        public async Task CheckBiometrics()
        {
            // Don't execute function if biometric was marked unavailable
            bool isStoredAvailable = Preferences.Get("general.biometricAuthAvailable", false);
            // The stored preference gates the device query: CanUseBiometricsAsync is called only
            // when the flag is true, so a false flag gives false with no platform call.
            if (isStoredAvailable)
                isStoredAvailable = await _pinService.CanUseBiometricsAsync();

            BiometricsAvailable = isStoredAvailable;
        }

        public async Task CheckExistingPin()
        {
            _existingPinHash = await SecureStorage.GetAsync("pinHash");

            if (_existingPinHash == null)
            {
                // The absolute "//" Shell route replaces the navigation stack, so the user can't
                // go back to this screen without a PIN.
                await _navigationService.GoToAsync("//RegisterPinPage", true);
            }
            else
            {
                // Don't execute function if biometric was marked unavailable
                bool isStoredAvailable = Preferences.Get("general.biometricAuthAvailable", false);
                if (isStoredAvailable)
                    isStoredAvailable = await _pinService.CanUseBiometricsAsync();

                if (isStoredAvailable)
                {
                    // Any exception from the biometric request is logged and swallowed, which
                    // leaves the user on the PIN screen to type the PIN.
                    try
                    {
                        if (await _pinService.RequestBiometricsAsync())
                        {
                            await Task.Delay(500);

                            // A pending app link takes priority over the dashboard; the dequeued
                            // link goes to the link centre instead of the default route.
                            if (AppLinkContainer.ContainsLink())
                            {
                                var link = AppLinkContainer.DequeueLink();
                                await _appLinkCentre.ProcessLinkAsync(link);
                            }
                            else
                            {
                                await _navigationService.GoToAsync("//DashboardPage", true);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logg.Log("Error request biometrics: " + ex.Message);
                    }
                }
                else
                {
                    Logg.Log("Cannot use biometrics");
                }
            }
        }

        [RelayCommand]
        private async Task PinEntered(string pin)
        {
            // Clears the error left by an earlier failed attempt. The pin argument is not read
            // here, and no check is made in this method.
            ValidationError = string.Empty;

            if (AppLinkContainer.ContainsLink())
            {
                var link = AppLinkContainer.DequeueLink();
                await _appLinkCentre.ProcessLinkAsync(link);
            }
            else
            {
                await _navigationService.GoToAsync("//DashboardPage", true);
            }
        }

        [RelayCommand]
        private async Task FingerAuthenticate()
        {
            // Same success path as the biometric branch of CheckExistingPin, but without the
            // stored-flag check or exception handling.
            if (await _pinService.RequestBiometricsAsync())
            {
                await Task.Delay(500);

                if (AppLinkContainer.ContainsLink())
                {
                    var link = AppLinkContainer.DequeueLink();
                    await _appLinkCentre.ProcessLinkAsync(link);
                }
                else
                {
                    await _navigationService.GoToAsync("//DashboardPage", true);
                }
            }
        }

        private bool IsPinValid(string pin)
        {
            Logg.Log("PIN IS PVALID check");

            // Hashes are compared rather than raw PINs, so only the hash ever needs to be held in
            // memory or storage.
            if (_pinService.HashPin(pin) != _existingPinHash)
            {
                // The text is resolved through the resource manager under the "WrongPin" key.
                // Reading .Localized takes the text for the current culture at this moment.
                var errorMessage = new LocalizedString(()=>_localizationResourceManager["WrongPin"]);
                ValidationError = errorMessage.Localized;
                // Announce the error so screen reader users know they entered the wrong PIN
                _screenReader.Announce(ValidationError);
                return false;
            }

            return true;
        }
    }
}
