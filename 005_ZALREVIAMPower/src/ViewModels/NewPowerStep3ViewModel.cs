/*
 * Creates a new power from the type chosen earlier in the wizard and starts its emission. The
 * NewPowerModel arrives through query attributes, the page reports the details text and sets From
 * and Until, and GoToNextStep chains four calls: fetch the type's creation template, fill and post
 * it, emit the created power, then open the signing page with the action id the emit call returns.
 * Any step that fails stops the chain, clears IsBusy and shows a failure snack message.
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
/// The wizard's last step: the period and details of the new power. Continue creates it from the
/// type's creation template, asks to emit it and opens the signing page.
/// </summary>
public partial class NewPowerStep3ViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;
    private readonly IConfiguration _config;
    /// <summary>
    /// _service fetches the creation template and posts the power; _detailsService launches the
    /// emit action.
    /// </summary>
    private readonly NewPowerService _service = new();
    private readonly PowerDetailsService _detailsService = new();
    /// <summary>
    /// Latest text from the details field, stored by DetailsTextChanged; null until the page
    /// reports any text, and sent as the power's Mentions.
    /// </summary>
    private string _details;

    [ObservableProperty]
    NewPowerModel newPower;

    [ObservableProperty]
    bool continueEnabled;

    [ObservableProperty]
    bool showCustomDateRange;

    /// <summary>
    /// Plain fields set by the page, not observable properties, so changing them raises no
    /// notification; GoToNextStep copies them into both the template and NewPower.
    /// </summary>
    public DateTime From;
    public DateTime Until;
    public Action ClearCustomDates;
    /// <summary>
    /// Invoked without a null check, so the page must assign it before GoToNextStep can fail.
    /// </summary>
    public Action<bool, string> ShowSnackMessage;

    public NewPowerStep3ViewModel(INavigationService navigationService, IConfiguration config)
    {
        _navigationService = navigationService;
        _config = config;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Only a value under this key is taken; a missing key leaves NewPower unchanged, and a
        // value of another type throws at the cast.
        if (query.TryGetValue("NewPowerModel", out var value))
            NewPower = (NewPowerModel)value;
    }

    public void DetailsTextChanged(string text)
    {
        _details = text;
    }

    [RelayCommand]
    async Task Back()
    {
        await _navigationService.GoBackAsync();
    }

    /// <summary>
    /// No concurrent runs, so a second tap while the chain is running cannot post a second power.
    /// </summary>
    [RelayCommand(AllowConcurrentExecutions = false)]
    async Task GoToNextStep()
    {
        IsBusy = true;
        // Needs NewPower with a selected power from the wizard's earlier steps.
        var creation = await _service.GetPowerCreationTemplate(NewPower.SelectedPower.Value);
        // A missing response, data or authorization all end in the same failure branch.
        var template = creation?.data?.Data?.Authorization;
        if (template == null)
        {
            IsBusy = false;
            ShowSnackMessage(false, Translations.BankAccountUpdateFailed);
            return;
        }

        // Spaces are stripped, so "1234 5678" is sent as "12345678"; a null IDNP stays null.
        template.AuthorizedIdn = NewPower.EmpoweredIdnp?.Replace(" ", "");
        template.AuthorizedIsLegal = NewPower.AuthorizedIsLegal;
        template.ValidFrom = From;
        template.ValidTo = Until;
        template.Mentions = _details;
        NewPower.ActiveFrom = From;
        NewPower.ActiveUntil = Until;
        NewPower.Details = _details;

        // The template now carries the party, the period and the details.
        var created = await _service.PostPower(template);
        // Success means a power came back; the message is the response's error when it is a
        // string, otherwise the generic failure text.
        if (created?.data?.Data == null)
        {
            IsBusy = false;
            ShowSnackMessage(false, created?.error as string ?? Translations.BankAccountUpdateFailed);
            return;
        }

        NewPower.Id = created.data.Data.Id;
        // Emits over the same period as the posted template; the last argument is sent empty.
        var action = await _detailsService.LaunchAction(NewPower.Id, PowerAction.Emit, From, Until, "");
        // Cleared before the check so that both outcomes leave IsBusy false.
        IsBusy = false;
        if (action?.data == null)
        {
            ShowSnackMessage(false, action?.error as string ?? Translations.BankAccountUpdateFailed);
            return;
        }

        // The link joins the configured MSignUrl, the action id and a returnUrl query from
        // ZalreviaEPowerCallbackUrl: with base "X/" and id "42" it reads "X/42?returnUrl="
        // followed by the callback value.
        await _navigationService.GoToAsync("SignActionPage", new Dictionary<string, object>
        {
            ["link"] = _config["MSignUrl"] + action.data.Data + "?returnUrl=" + _config["ZalreviaEPowerCallbackUrl"],
            ["resultId"] = action.data.Data,
            ["powerId"] = NewPower.Id,
            ["CreateFlow"] = true,
            ["actionType"] = PowerAction.Emit,
        }, true);
    }
}
