/*
 * Backs the secure settings screen. Opening the PIN change, electronic signature and access
 * history pages first needs a successful authentication check, and if that fails commands call
 * OpenAuthBottomSheet instead. The sheet's Authenticate command closes it and sends the user to
 * PIN registration when no PIN is stored. The screen also switches the biometric login flag, which
 * is kept in Preferences under one key read at construction and written on every switch. It
 * reports the outcome of a PIN update through a snack message.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Events;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Interfaces.Services;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.Shared.Models.Enumerators;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.ViewModels;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Accessibility;

namespace ZALREVIA.Profile.ViewModels
{
    public partial class SecureSettingsViewModel : BaseViewModel, IQueryAttributable
    {
        [ObservableProperty]
        private bool bioActivated = Preferences.Get("general.biometricAuthAvailable", false);

        private readonly INavigationService _navigationService;
        private readonly IPinService _pinService;
        private readonly ISemanticScreenReader _screenReader;
        private readonly IAuthenticationService _authenticationService;

        private const string privacyUrl = "https://portal.example/politica-de-confidentialitate/";

        /// <summary>
        /// Set by the view and invoked without a null check, so they must be assigned before any
        /// command that calls them.
        /// </summary>
        public Action OpenAuthBottomSheet;
        public Action CloseAuthBottomSheet;
        public Action<bool, string> ShowSnackMessage;


        public SecureSettingsViewModel(INavigationService navigationService, IPinService pinService, ISemanticScreenReader screenReader, IAuthenticationService authenticationService)
        {
            _navigationService = navigationService;
            _screenReader = screenReader;
            _pinService = pinService;
            _authenticationService = authenticationService;
        }

        [RelayCommand]
        async Task UpdatePin()
        {
            if (!await _authenticationService.IsAuthenticated())
            {
                OpenAuthBottomSheet();
            }
            else
            {
                await _navigationService.GoToAsync(nameof(ZALREVIAPages.UpdatePinPage), true);
            }
        }

        [RelayCommand]
        async Task SwitchBiometrics()
        {
            // When the device cannot use biometrics, an alert is shown and the flag and preference
            // stay unchanged.
            if (!await _pinService.CanUseBiometricsAsync())
            {
                await _navigationService.OpenAlertPopupAsync("\uE931", Translations.BioNotAvailable, Translations.Close);
                return;
            }

            // The prompt names the opposite of the current state, e.g. TurnOffBio while
            // BioActivated is true.
            string message = BioActivated ? Translations.TurnOffBio : Translations.TurnOnBio;
            bool res = await _navigationService.OpenSimpleConfirmationPopupAsync(message, Translations.Accept, Translations.Cancel, true, "", true);

            if (res)
            {
                // Enabling first needs a successful biometric request, and a refused or failed
                // request returns with the flag unchanged; disabling needs only the confirmation.
                if (!BioActivated)
                {
                    if (!await _pinService.RequestBiometricsAsync())
                        return;

                    BioActivated = !BioActivated;
                    Preferences.Set("general.biometricAuthAvailable", BioActivated);
                    AnnounceBioChanged();
                }
                else
                {
                    BioActivated = !BioActivated;
                    Preferences.Set("general.biometricAuthAvailable", BioActivated);
                    AnnounceBioChanged();
                }
            }
        }

        private void AnnounceBioChanged()
        {
            if (BioActivated)
            {
                _screenReader.Announce(Translations.BioOn);
            }
            else
            {
                _screenReader.Announce(Translations.BioOff);
            }
        }

        [RelayCommand]
        async Task GoToElectronicSignaturePage()
        {
            if (!await _authenticationService.IsAuthenticated())
            {
                OpenAuthBottomSheet();
            }
            else
            {
                await _navigationService.GoToAsync(nameof(ZALREVIAPages.ElectronicSignaturePage), true);
            }
        }

        [RelayCommand]
        async Task GoToHistoryAccesDataPage()
        {
            if (!await _authenticationService.IsAuthenticated())
            {
                OpenAuthBottomSheet();
            }
            else
            {
                await _navigationService.GoToAsync(nameof(ZALREVIAPages.HistoryAccessDataPage), true);
            }
        }

        [RelayCommand]
        async Task ReadPrivacePolicy()
        {
            await Browser.OpenAsync(privacyUrl);
        }

        [RelayCommand]
        async Task ReadTermsAndConditions()
        {
            await _navigationService.GoToAsync(nameof(ZALREVIAPages.TermsAndConditionsPage), true);
        }

        [RelayCommand]
        async Task Authenticate()
        {
            // Item1 of the returned tuple is the success flag; the sheet is closed whether or not
            // authentication succeeded.
            var authSuccess = await _authenticationService.Authenticate();
            CloseAuthBottomSheet();
            if (authSuccess.Item1)
            {
                var pinSaveInPhone = await SecureStorage.GetAsync("pinHash");
                // A null or empty value under "pinHash" means no PIN is stored, so the absolute
                // "//" route goes to PIN registration; with a value present nothing more happens.
                if (pinSaveInPhone == null || pinSaveInPhone == "")
                {
                    await _navigationService.GoToAsync($"//{nameof(ZALREVIAPages.RegisterPinPage)}", true);
                }
            }
        }

        [RelayCommand]
        async Task Close()
        {
            await _navigationService.GoBackAsync(1, true);
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.ContainsKey("pinUpdated"))
            {
                // The value must be a bool for the cast below; an entry of any other type makes
                // the cast throw.
                query.TryGetValue("pinUpdated", out var res);

                var isSucceful = (bool)res;

                if (isSucceful)
                {
                    Logg.Log("Pin updated!!");
                    ShowSnackMessage(true, Translations.CodeResetMessage);
                    // Clearing removes pinUpdated, so a later call with the same dictionary shows
                    // no second message.
                    query.Clear();
                }
                else
                {
                    Logg.Log("Pin is not updated!!");
                    ShowSnackMessage(false, Translations.BankAccountUpdateFailed);
                    query.Clear();
                }
            }
        }
    }
}
