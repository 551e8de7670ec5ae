/*
 * Backs a Shell page where the user signs an action. Shell fills the generated properties from the
 * query keys declared on the class. Each of the three exit routes sets IsBusy around a call to
 * GetActionConfirmation with ResultId, reads the Signed flag from the reply, and sends that result
 * with PowerId and ActionType to the next page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MPower.Models;
using ZALREVIA.MPower.Networking;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.Controls;

namespace ZALREVIA.MPower.ViewModels;

[QueryProperty(nameof(Link), "link")]
[QueryProperty(nameof(ResultId), "resultId")]
[QueryProperty(nameof(PowerId), "powerId")]
[QueryProperty(nameof(CreateFlow), "CreateFlow")]
[QueryProperty(nameof(CreateFlow), "actionIsEmit")]
[QueryProperty(nameof(ActionType), "actionType")]
public partial class SignActionViewModel : BaseViewModel
{
    private INavigationService _navigationService;
    private NewPowerService _service;

    public SignActionViewModel(INavigationService navigationService)
    {
        this._navigationService = navigationService;
        // The service is built here rather than taken from the constructor, so each instance of
        // this view model holds its own.
        this._service = new NewPowerService();
    }

    [RelayCommand]
    public async Task Back()
    {
        // Asks the server whether the action was signed, and flags CreateFlow so the previous
        // page treats this as the end of a create flow.
        var signedSuccessfully = false;

        IsBusy = true;

        var response = await _service.GetActionConfirmation(ResultId);

        IsBusy = false;

        if (response != null && response.data != null)
        {
            // If the reply or its data is null, signedSuccessfully stays false, so the next page
            // is told the action was not signed.
            signedSuccessfully = response.data.Data.Signed;
        }

        var obj = new Dictionary<string, object>
        {
            { "SignedSuccessfully", signedSuccessfully },
            { "CreateFlow", true },
            { "PowerId", PowerId },
            { "ActionType", ActionType },
        };

        await _navigationService.GoBackAsync(obj);
    }

    public async Task GoToSignedPowerPage(bool success)
    {
        IsBusy = true;
        var signedSuccessfully = false;

        var response = await _service.GetActionConfirmation(ResultId);

        IsBusy = false;

        if (response != null && response.data != null)
        {
            signedSuccessfully = response.data.Data.Signed;
        }

        var obj = new Dictionary<string, object>
        {
            { "SignedSuccessfully", success && signedSuccessfully },
            { "PowerId", PowerId },
            { "ActionType", ActionType },
        };
        // Unlike the other two routes, this payload carries no CreateFlow entry.
        await _navigationService.GoToAsync("SignedPowerPage", obj);
    }

    public async Task GoBackToDetails()
    {
        // The stack is copied before the await, so the pages removed below are the ones present
        // when this method was entered.
        var allPages = Shell.Current.Navigation.NavigationStack.ToArray();

        var signedSuccessfully = false;

        IsBusy = true;

        var response = await _service.GetActionConfirmation(ResultId);

        IsBusy = false;

        if (response != null && response.data != null)
        {
            signedSuccessfully = response.data.Data.Signed;
        }

        //delete pages from stack except first
        for (int i = allPages.Length - 1; i > 0; i--)
        {
            Shell.Current.Navigation.RemovePage(allPages[i]);
        }

        var obj = new Dictionary<string, object>
        {
            { "SignedSuccessfully", signedSuccessfully },
            { "CreateFlow", true },
            { "PowerId", PowerId },
            { "ActionType", ActionType },
        };

        await _navigationService.GoToAsync($"EPowerMainPage", obj);
    }

    [ObservableProperty]
    private string link;

    [ObservableProperty]
    private string resultId;

    [ObservableProperty]
    private int powerId;

    [ObservableProperty]
    private bool createFlow;

    [ObservableProperty]
    private PowerAction actionType;
}
