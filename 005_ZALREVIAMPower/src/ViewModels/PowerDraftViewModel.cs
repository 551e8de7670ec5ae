/*
 * Shows a saved draft power and offers two ways on: editing it or signing it. The draft id comes
 * in as a query attribute; its details are loaded and its custom field values flattened into one
 * text block. EditDraft rebuilds a NewPowerModel from those details plus the type's template and
 * opens the edit page. SignDraft launches the emit action and opens the signing page with the
 * returned action id. Both commands read PowerDetails as loaded, so they depend on the load having
 * finished.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Configuration;
using ZALREVIA.MPower.Enums;
using ZALREVIA.MPower.Models;
using ZALREVIA.MPower.Networking;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.MPower.ViewModels;

/// <summary>
/// A draft power: its data, with editing it and signing it (which emits it) as the next steps.
/// </summary>
public partial class PowerDraftViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;
    private readonly IConfiguration _config;
    /// <summary>
    /// _service loads the draft and launches actions; _mainService looks up the type templates for
    /// editing.
    /// </summary>
    private readonly PowerDetailsService _service = new();
    private readonly MainMPowerService _mainService = new();

    /// <summary>
    /// Starts as an empty object so that bindings and commands have an instance before the load
    /// returns.
    /// </summary>
    [ObservableProperty]
    PowerDetails powerDetails = new();

    [ObservableProperty]
    string additionalFields;

    /// <summary>
    /// Invoked without a null check, so the page must set it before a command can fail.
    /// </summary>
    public Action<bool, string> ShowSnackMessage;

    public PowerDraftViewModel(INavigationService navigationService, IConfiguration config)
    {
        _navigationService = navigationService;
        _config = config;
    }

    /// <summary>
    /// async void because the interface method returns void; the caller cannot await it, so
    /// PowerDetails fills in after navigation has already gone ahead.
    /// </summary>
    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (!query.TryGetValue("DraftId", out var id))
            return;

        IsBusy = true;
        // The id must be a boxed int; a value of any other type throws at the unboxing cast.
        var response = await _service.GetPowerDetails((int)id);
        // On a failed load the previous PowerDetails stays, and no message is shown.
        if (response?.data?.Data != null)
        {
            PowerDetails = response.data.Data;
            // Text-label fields are skipped, and each remaining field becomes "Name: Value" on its
            // own line; a value that is the literal string "null" shows as "-", so Name "Purpose"
            // with "null" gives "Purpose: -". With no fields the result is an empty string.
            AdditionalFields = string.Join(Environment.NewLine, PowerDetails.CustomFieldValues
                .Where(field => field.Type != CustomFieldTypes.TextLabel)
                .Select(field => $"{field.Name}: {(field.Value == "null" ? "-" : field.Value)}"));
        }
        IsBusy = false;
    }

    [RelayCommand]
    async Task Back()
    {
        await _navigationService.GoBackAsync();
    }

    [RelayCommand]
    async Task EditDraft()
    {
        IsBusy = true;
        var templates = await _mainService.GetPowerTemplates(PowerDetails.AuthorizationTypeName);
        IsBusy = false;
        // Takes the first template found for the draft's type name; no template, or a failed call,
        // shows the failure text and stays on the page.
        if (templates?.data?.FirstOrDefault() is not { } selectedPower)
        {
            ShowSnackMessage(false, Translations.BankAccountUpdateFailed);
            return;
        }

        // Missing dates fall back to today. The stored party code is cast straight to
        // PersonTypeEnum, so 1 means Individual and 2 Legal, and AuthorizedIsLegal is true only
        // for 2. The draft's Id and custom field values are carried over.
        var newPower = new NewPowerModel
        {
            SelectedPower = selectedPower,
            ActiveFrom = PowerDetails.ValidFrom ?? DateTime.Today,
            ActiveUntil = PowerDetails.ValidTo ?? DateTime.Today,
            EmpoweredIdnp = PowerDetails.AuthorizedIdn,
            PersonType = (PersonTypeEnum)PowerDetails.AuthorizedPartyType,
            AuthorizedIsLegal = PowerDetails.AuthorizedPartyType == (int)PersonTypeEnum.Legal,
            Details = PowerDetails.Mentions,
            Id = PowerDetails.Id,
            AdditionalFields = PowerDetails.CustomFieldValues,
            IsFreeForm = PowerDetails.IsFreeForm
        };
        // Sent under the key "NewPowerModel", the same key NewPowerStep3ViewModel reads.
        await _navigationService.GoToAsync("EditDraftPage", new Dictionary<string, object> { { "NewPowerModel", newPower } }, true);
    }

    /// <summary>
    /// No concurrent runs, so a double tap cannot launch two emit actions.
    /// </summary>
    [RelayCommand(AllowConcurrentExecutions = false)]
    async Task SignDraft()
    {
        IsBusy = true;
        // The same today fallback as in EditDraft when the draft has no dates.
        var result = await _service.LaunchAction(PowerDetails.Id, PowerAction.Emit,
            PowerDetails.ValidFrom ?? DateTime.Today, PowerDetails.ValidTo ?? DateTime.Today, "");
        IsBusy = false;
        if (result?.data == null)
        {
            ShowSnackMessage(false, result?.error as string ?? Translations.BankAccountUpdateFailed);
            return;
        }

        // The same signing link and parameters as at the end of the new power wizard.
        await _navigationService.GoToAsync("SignActionPage", new Dictionary<string, object>
        {
            ["link"] = _config["MSignUrl"] + result.data.Data + "?returnUrl=" + _config["ZalreviaEPowerCallbackUrl"],
            ["resultId"] = result.data.Data,
            ["powerId"] = PowerDetails.Id,
            ["CreateFlow"] = true,
            ["actionType"] = PowerAction.Emit,
        }, true);
    }
}
