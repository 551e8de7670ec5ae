/*
 * Drives changing the PIN through three entries, current PIN, new PIN and confirmation, tracked by
 * _currentState. IsPinValid, exposed through the generated PinValidator property, checks each
 * entry: the current PIN's hash against the stored "pinHash", the new PIN against the PIN service
 * rules, and the confirmation also against the hash kept from the previous entry. PinEntered
 * advances the state and announces the new label. After confirmation the new hash is stored and
 * the page goes back reporting pinUpdated.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Accessibility;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Interfaces.Services;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.Shared.ViewModels;

public partial class UpdatePinViewModel : BaseViewModel
{
    [ObservableProperty]
    private Func<string, Task<bool>> pinValidator;

    [ObservableProperty]
    private string labelText = Translations.EnterYourPin;

    [ObservableProperty]
    private string validationError;

    /// <summary>
    /// Defaults to ShouldEnterCurrentPin, the enum's first value, so each new instance starts by
    /// asking for the current PIN.
    /// </summary>
    private PinStates _currentState;
    /// <summary>
    /// Overwritten on every entry, so an entry must be validated before PinEntered runs for it;
    /// otherwise the confirmation check would compare a hash with itself.
    /// </summary>
    private string _enteredPinHash;

    private readonly INavigationService _navigationService;
    private readonly IPinService _pinService;
    private readonly ISemanticScreenReader _screenReader;

    public UpdatePinViewModel(INavigationService navigationService, IPinService pinService, ISemanticScreenReader screenReader)
    {
        pinValidator = IsPinValid;
        _navigationService = navigationService;
        _pinService = pinService;
        _screenReader = screenReader;
    }

    [RelayCommand]
    private async Task PinEntered(string pin)
    {
        ValidationError = string.Empty;
        _enteredPinHash = _pinService.HashPin(pin);

        // The confirm step leaves the state at ShouldConfirmNewPin; only PinUpdated moves the flow
        // on, by navigating away.
        switch (_currentState)
        {
            case PinStates.ShouldEnterCurrentPin:
                _currentState = PinStates.ShouldEnterNewPin;
                LabelText = Translations.EnterNewPin;
                _screenReader.Announce(LabelText);
                break;
            case PinStates.ShouldEnterNewPin:
                _currentState = PinStates.ShouldConfirmNewPin;
                LabelText = Translations.ConfirmYourNewPin;
                _screenReader.Announce(LabelText);
                break;
            case PinStates.ShouldConfirmNewPin:
                await PinUpdated(_enteredPinHash);
                break;
        }
    }

    [RelayCommand]
    private async Task Back()
    {
        await _navigationService.GoBackAsync(1, true);
    }

    private async Task PinUpdated(string newPinHash)
    {
        await SecureStorage.SetAsync("pinHash", newPinHash);

        // Goes back one page, passing pinUpdated = true as a query value.
        await _navigationService.GoBackAsync(new Dictionary<string, object> { ["pinUpdated"] = true }, 1, true);
    }

    private async Task<bool> IsPinValid(string pin)
    {
        ValidationError = string.Empty;

        if (_currentState == PinStates.ShouldEnterCurrentPin)
        {
            var currentPinHash = await SecureStorage.GetAsync("pinHash");

            if (_pinService.HashPin(pin) != currentPinHash)
            {
                ValidationError = Translations.WrongPin;
                _screenReader.Announce(ValidationError);
                return false;
            }
        }
        else
        {
            var pinValidationResult = _pinService.IsValid(pin);

            if (!string.IsNullOrEmpty(pinValidationResult))
            {
                ValidationError = pinValidationResult;
                _screenReader.Announce(ValidationError);

                return false;
            }

            // A mismatch sends the flow back to the new-PIN step rather than restarting from the
            // current PIN.
            if (_currentState == PinStates.ShouldConfirmNewPin && _enteredPinHash != _pinService.HashPin(pin))
            {
                ValidationError = Translations.PinsDontMatch;
                _screenReader.Announce(ValidationError);
                _currentState = PinStates.ShouldEnterNewPin;
                LabelText = Translations.EnterNewPin;
                _screenReader.Announce(LabelText);

                return false;
            }
        }

        return true;
    }

    private enum PinStates
    {
        ShouldEnterCurrentPin,
        ShouldEnterNewPin,
        ShouldConfirmNewPin
    }
}
