/*
 * Drives creating a PIN in two entries: the first is recorded and the second must match it, after
 * which the PIN's hash is written to secure storage and navigation continues. PinConfirmed marks
 * which entry is expected. IsPinValid, exposed through the generated PinValidator property,
 * reports mismatches and rule failures through ValidationError and the screen reader. The Back and
 * OnSuccessRedirectTo query attributes choose where the flow ends, and Reset returns everything to
 * the first entry.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Accessibility;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Interfaces.Services;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Utility;

namespace ZALREVIA.Shared.ViewModels;

public partial class RegisterPinViewModel : BaseViewModel, IQueryAttributable
{
    private ILocalizationResourceManager _localizationResourceManager;

    [ObservableProperty]
    private Func<string, bool> pinValidator;

    [ObservableProperty]
    private bool pinConfirmed;

    [ObservableProperty]
    private string labelText;

    [ObservableProperty]
    private string descriptionText;

    [ObservableProperty]
    private string validationError;

    private string enteredPin;
    private string _onSuccessRedirectTo;

    private readonly INavigationService _navigationService;
    private readonly IPinService _pinService;
    private readonly ISemanticScreenReader _screenReader;

    /// <summary>
    /// When true, success and skipping go back one page instead of to the dashboard, and the value
    /// is forwarded to the biometrics page.
    /// </summary>
    private bool backRequired = false;
    private const string OnSuccessRedirectToKey = "OnSuccessRedirectTo";

    public RegisterPinViewModel(INavigationService navigationService, IPinService pinService, ISemanticScreenReader screenReader, ILocalizationResourceManager localizationResourceManager)
    {
        pinValidator = IsPinValid;
        _navigationService = navigationService;
        _pinService = pinService;
        _screenReader = screenReader;
        _localizationResourceManager = localizationResourceManager;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("Back"))
        {
            // The casts throw when Back is not a bool or the redirect value is not a string.
            backRequired = (bool)query["Back"];
        }

        if (query.ContainsKey(OnSuccessRedirectToKey))
        {
            _onSuccessRedirectTo = (string)query[OnSuccessRedirectToKey];
        }
    }

    /// <summary>
    /// Only the texts are reset; enteredPin and PinConfirmed keep their values.
    /// </summary>
    public void OnAppearing()
    {
        LabelText = Translations.SetPinMeesage;
        DescriptionText = Translations.SetPinDescription;
    }

    [RelayCommand]
    private async Task PinEntered(string pin)
    {
        ValidationError = string.Empty;

        // Set on both entries; on the second it receives the same PIN that IsPinValid already
        // matched against it.
        enteredPin = pin;
        LabelText = Translations.ConfirmPin;
        DescriptionText = Translations.ConfirmPinDescription;
        _screenReader.Announce(LabelText);
        _screenReader.Announce(DescriptionText);

        if (!PinConfirmed)
        {
            PinConfirmed = true;
        }
        else
        {
            try{
                // A storage failure is caught and PIN entry restarts from the first step.
                await SecureStorage.SetAsync("pinHash", _pinService.HashPin(pin));
            }catch(Exception exception){
                Logg.Log("Error save pin Hash " + exception.Message);
                Reset();
                return;
            }
            // Cleared only after the hash is stored, so the next entry starts a new PIN.
            PinConfirmed = false;

            // Biometrics take priority over both Back and the redirect, which are passed on to
            // that page as query attributes.
            if (await _pinService.CanUseBiometricsAsync())
            {
                var queryAttributes = new Dictionary<string, object> { ["Back"] = backRequired };
                if (!string.IsNullOrEmpty(_onSuccessRedirectTo))
                {
                    queryAttributes[OnSuccessRedirectToKey] = _onSuccessRedirectTo;
                }

                await _navigationService.GoToAsync("//ActivateBiometricsPage", queryAttributes, true);
            }
            else if (backRequired)
            {
                await _navigationService.GoBackAsync(1, true);
            }
            else if (!string.IsNullOrEmpty(_onSuccessRedirectTo))
            {
                await _navigationService.GoToAsync(_onSuccessRedirectTo, true);
            }
            else
            {
                await _navigationService.GoToAsync("//DashboardPage", true);
            }
        }
    }

    private bool IsPinValid(string pin)
    {
        ValidationError = string.Empty;

        // enteredPin is empty only before the first entry or after Reset, so this applies to the
        // confirming entry; a mismatch restarts from the first step.
        if (!string.IsNullOrEmpty(enteredPin) && enteredPin != pin)
        {
            // This message is resolved by key through the localization resource manager rather
            // than through a Translations property.
            var dontMatchLocalizedString = new LocalizedString(() => _localizationResourceManager["PinsDontMatch"]);
            ValidationError = dontMatchLocalizedString.Localized;
            _screenReader.Announce(ValidationError);
            Reset();

            return false;
        }

        // A non-empty result from the PIN service is the message for the broken rule.
        var validationResult = _pinService.IsValid(pin);

        if (!string.IsNullOrEmpty(validationResult))
        {
            ValidationError = validationResult;
            _screenReader.Announce(ValidationError);

            return false;
        }

        return true;
    }

    private void Reset()
    {
        enteredPin = string.Empty;
        PinConfirmed = false;
        LabelText = Translations.SetPinMeesage;
        DescriptionText = Translations.SetPinDescription;
    }

    [RelayCommand]
    private async Task SkipPin()
    {
        // A false result leaves the page, going back one page if Back is set and to the dashboard
        // otherwise, with OnSuccessRedirectTo not applied; a true result restarts entry through
        // Reset.
        var result = await _navigationService.OpenSimpleConfirmationPopupAsync(Translations.SkipPinNotificationTitle, Translations.SetCode, Translations.AnotherTime, false, Translations.SkipPinNotificationDescription, true);
        if (!result)
        {
            if (backRequired)
            {
                await _navigationService.GoBackAsync(1, true);
            }
            else
            {
                await _navigationService.GoToAsync("//DashboardPage", true);
            }
        }
        else
        {
            Reset();
        }
    }
}
