/*
 * Drives the page shown after an action on a power, configured through Shell query attributes: a
 * power id triggers a background load of its details, a success flag picks the indicator colour,
 * and an action type picks the heading texts. The loaded PowerDetails is the state every command
 * reads (details navigation, editing, signing), so until the load finishes those commands see the
 * empty instance created in the constructor. Power is the display copy built from it, with the
 * grouped code and initials.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Configuration;
using ZALREVIA.MPower.Enums;
using ZALREVIA.MPower.Models;
using ZALREVIA.MPower.Networking;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.MPower.ViewModels;

public partial class SignedPowerViewModel
	: BaseViewModel, IQueryAttributable
{
	/// <summary>
	/// Loads details in ApplyQueryAttributes; the separate _detailsService instance is the one that
	/// launches actions in SignPower.
	/// </summary>
	private readonly PowerDetailsService _service;

	INavigationService _navigationService;
	private IConfiguration _configuration;

	private readonly MainMPowerService _mainService;
	private readonly PowerDetailsService _detailsService;

	[ObservableProperty]
	private PowerModel power;

	[ObservableProperty]
	private PowerDetails powerDetails;

	[ObservableProperty]
	private string code;

	[ObservableProperty]
	private bool signedSuccessfully;

	[ObservableProperty]
	private Microsoft.Maui.Graphics.Color lastIndicatorColor;

	[ObservableProperty]
	private string pageTitle;

	[ObservableProperty]
	private string actionName;

	[ObservableProperty]
	private string actionDescription;

	private PowerAction ActionType;
	/// <summary>
	/// Invoked directly by TryAgain, so the page must assign it before that command can run.
	/// </summary>
	public Action OpenTryAgainDialog;

	public SignedPowerViewModel(INavigationService navigationService, IConfiguration config)
	{
		_navigationService = navigationService;
		_configuration = config;

		_service = new PowerDetailsService();
		_mainService = new MainMPowerService();
		_detailsService = new PowerDetailsService();

		power = new PowerModel();
		powerDetails = new PowerDetails();
	}

	[RelayCommand]
	private async Task Back()
	{
		// Removes every page above the root, top first: a stack of root, A, B loses B then A,
		// leaving the root before navigating to the main page.
		var pages = Shell.Current.Navigation.NavigationStack.ToArray();
		for (int i = pages.Length - 1; i > 0; i--)
		{
			Shell.Current.Navigation.RemovePage(pages[i]);
		}

		await _navigationService.GoToAsync("EPowerMainPage", true);
	}

	[RelayCommand]
	private async Task GoToPowerDetails()
	{
		var parameters = new Dictionary<string, object>
		{
			{ "PowerCode", PowerDetails.Id }
		};
		await _navigationService.GoToAsync("EPowerDetailsPage", parameters, true);
	}

	[RelayCommand]
	private void TryAgain()
   {
	   OpenTryAgainDialog.Invoke();
   }

	public void ApplyQueryAttributes(IDictionary<string, object> query)
	{
		if (query.TryGetValue("PowerId", out var powerCode))
		{
			// Unboxing cast, so the value must be a boxed int or this throws.
			var powerId = (int)powerCode;
			// Not awaited: this method returns at once, and the success and action attributes
			// below are applied before the details arrive.
			Task.Run(
				async () =>
				{
					IsBusy = true;
					var dbGet = await _service.GetPowerDetails(powerId);

					if (dbGet != null && dbGet.data != null)
					{
						PowerDetails = dbGet.data.Data;

						// The code is split into four groups of four, so "1234567890123456"
						// becomes "1234 5678 9012 3456"; characters past the sixteenth are
						// dropped, and a shorter code throws inside the task.
						Power = new PowerModel
						{
							Id = PowerDetails.Id,
							AuthorizedName = PowerDetails.AuthorizedName,
							AuthorizationTypeName = PowerDetails.AuthorizationTypeName,
							AuthorizingContextName = PowerDetails.AuthorizingContextName,
							AuthorizingName = PowerDetails.CreatedBy,
							AuthorizingContextIdn = PowerDetails.AuthorizingContextIdn,
							AuthorizedIdn = PowerDetails.AuthorizedIdn,
							Code = $"{PowerDetails.Code.Substring(0,4)} {PowerDetails.Code.Substring(4,4)} {PowerDetails.Code.Substring(8,4)} {PowerDetails.Code.Substring(12,4)}",
							ActualValidFrom = PowerDetails.ActualValidFrom,
							ActualValidTo = PowerDetails.ActualValidTo,
							CanRevoke = PowerDetails.CanRevoke,
							CanSuspend = PowerDetails.CanSuspend,
						};
						// Initials are the first character of each space-separated word, in the
						// order written: "Alpha Beta Gamma" gives "ABG".
						Power.ReceivingInitials = string.Join("", PowerDetails.AuthorizedName.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => s[0]));
						// Same initials rule for the creator's name.
						Power.GivingInitials = string.Join("", PowerDetails.CreatedBy.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => s[0]));
					}

					// Runs even when the load returned nothing, using whatever Power already held.
					Code = Translations.Code + " " + Power.Code;
					IsBusy = false;
				});
		}

		if (query.TryGetValue("SignedSuccessfully", out var successfulSigning))
		{
			SignedSuccessfully = (bool)successfulSigning;

			// The theme only changes the success colour; the failure colour is the same in both
			// themes.
			var isDarkTheme = Application.Current.RequestedTheme == AppTheme.Dark;
			if (SignedSuccessfully)
			{
				LastIndicatorColor =
					isDarkTheme ? Color.FromArgb("#49B695") : Color.FromArgb("#028777");
			}
			else
			{
				LastIndicatorColor = Color.FromArgb("#F03A3A");
			}
		}

		if (query.TryGetValue("ActionType", out var action))
		{
			// Unboxing cast to the enum; any value outside the three handled members falls to the
			// default texts.
			ActionType = (PowerAction)action;

			switch (ActionType)
			{
				case PowerAction.Emit:
					ActionName = Translations.Granting;
					ActionDescription = Translations.FollowingAction;
					break;
				case PowerAction.Revoke:
					ActionName = Translations.Revoking;
					ActionDescription = Translations.RevokeAction;

					break;
				case PowerAction.Suspend:
					ActionName = Translations.Granting;
					ActionDescription = Translations.SuspendAction;
					break;

				default:
					ActionName = "Undefined";
					ActionDescription = "-";
					break;
			}
		}
	}

	[RelayCommand]
	private async Task CopyCode()
	{
		// Copies the grouped form of the code, spaces included.
		await Clipboard.Default.SetTextAsync(Power.Code);
		var toast = Toast.Make(
			$"{Translations.Copied}!",
			CommunityToolkit.Maui.Core.ToastDuration.Short,
			14);
		var _toastCancellationTokenSource = new CancellationTokenSource();
		await toast.Show(_toastCancellationTokenSource.Token);
	}

	[RelayCommand]
	private async Task EditPower()
	{
		NewPowerModel newPower = new NewPowerModel();
		IsBusy = true;
		// The busy flag covers only the template fetch; when nothing is returned, no navigation
		// happens.
		var templates = await _mainService.GetPowerTemplates(PowerDetails.AuthorizationTypeName);
		IsBusy = false;

		if (templates is not null && templates.data is not null)
		{
			// Takes the first template returned, or null when the list is empty.
			newPower.SelectedPower = templates.data.FirstOrDefault();
			// Missing validity dates fall back to the current time.
			newPower.ActiveFrom = PowerDetails.ValidFrom ?? DateTime.Now;
			newPower.ActiveUntil = PowerDetails.ValidTo ?? DateTime.Now;
			newPower.EmpoweredIdnp = PowerDetails.AuthorizedIdn;
			newPower.PersonType = (global::ZALREVIA.MPower.Enums.PersonTypeEnum)PowerDetails.AuthorizedPartyType;
			newPower.Details = PowerDetails.Mentions;
			newPower.Id = PowerDetails.Id;
			newPower.AdditionalFields = PowerDetails.CustomFieldValues;
			newPower.IsFreeForm = PowerDetails.IsFreeForm;

			var parameters = new Dictionary<string, object>
			{
				{ "NewPowerModel", newPower }
			};
			await _navigationService.GoToAsync("EditDraftPage", parameters, true);
		}
	}

	[RelayCommand]
	private async Task SignPower()
	{
		IsBusy = true;
		// Requests an Emit action for the loaded power, with missing dates again defaulting to
		// now.
		RequestResult<ActionData> result = await _detailsService.LaunchAction(
			PowerDetails.Id,
			PowerAction.Emit,
			PowerDetails.ValidFrom ?? DateTime.Now,
			PowerDetails.ValidTo ?? DateTime.Now,
			"");
			
		IsBusy = false;

		if (result is not null && result.data is not null)
		{
			// The signing link is the configured MSignUrl base followed directly by the returned
			// data, which is also passed on as the result id.
			var url = _configuration["MSignUrl"];

			await _navigationService.GoToAsync(
				"SignActionPage",
					new Dictionary<string, object>
					{
						["link"] = url + result.data.Data,
						["resultId"] = result.data.Data,
						["powerId"] = PowerDetails.Id,
						["actionIsEmit"] = true,
					},
					true);
		}
	}
}
