/*
 * Shows the details of one power and lets the user download, copy, revoke or suspend it. The
 * page's query attributes supply a power model or code, and GetPowerDetails fetches the full
 * record, rebuilds Power from it and formats the custom fields into one text block. Revoke and
 * suspend send the action to the service, then open SignActionPage with a signing link built from
 * configuration and the returned id. The page feeds comment text and dates in through the public
 * methods and fields, which decide when the action buttons are enabled.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MPower.Enums;
using ZALREVIA.MPower.Models;
using ZALREVIA.MPower.Networking;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ZALREVIA.MPower.ViewModels
{
    public partial class EPowerDetailsViewModel : BaseViewModel, IQueryAttributable
    {
        private readonly INavigationService navigationService;
        private readonly IConfiguration config;

        /// <summary>
        /// Created here rather than injected, so each view model instance has its own service.
        /// </summary>
        private readonly PowerDetailsService _service;

        [ObservableProperty] private PowerModel power;
        [ObservableProperty] private PowerDetails powerDetails;
        [ObservableProperty] private bool revokeButtonEnabled;
        [ObservableProperty] private bool suspendButtonEnabled;
        [ObservableProperty] private bool showAdditionalFields;
        [ObservableProperty] private string additionalFields;
        [ObservableProperty] private string suspensionMessageText;

        private string _revokeComment;
        private string _suspendComment;

        /// <summary>
        /// Starts at today; the page may overwrite it before suspending.
        /// </summary>
        public DateTime SuspendFrom;
        /// <summary>
        /// Stays null until the page sets an end date, and while null the suspend button stays
        /// disabled.
        /// </summary>
        public DateTime? SuspendUntil;

        /// <summary>
        /// The page must assign both delegates before the revoke or suspend commands run, because
        /// those commands call them directly to close the sheet first.
        /// </summary>
        public Action CloseRevokeBottomSheet;
        public Action CloseSuspendBottomSheet;

        public EPowerDetailsViewModel(INavigationService navigationService, IConfiguration config)
        {
            this.navigationService = navigationService;
            this.config = config;
            _service = new PowerDetailsService();

            Power = new PowerModel();
            PowerDetails = new PowerDetails();
            SuspendFrom = DateTime.Today;
        }

        [RelayCommand]
        async Task Back()
        {
            await navigationService.GoBackAsync(1, true);
        }

        [RelayCommand]
        async Task DownloadPower()
        {
            IsBusy = true;

            // Only a response carrying data is shared; otherwise the command ends with nothing
            // shown.
            var response = await _service.DownloadEmpowerment(Power.Id);
            if (response != null && response.data != null)
            {
                var share = Share.Default;

                await share.RequestAsync(new ShareFileRequest
                {
                    Title = Translations.Share, File = response.data,
                });
            }

            IsBusy = false;
        }

        /// <summary>
        /// Needed when only the end date changes, because SuspendTextChanged re-checks the date
        /// only when the comment changes.
        /// </summary>
        public void TryEnableSuspendButton()
        {
            SuspendButtonEnabled = !string.IsNullOrEmpty(_suspendComment) && SuspendUntil.HasValue;
        }

        [RelayCommand]
        async Task RevokeButtonTapped()
        {
            CloseRevokeBottomSheet();
            IsBusy = true;

            // A revoke has no date range of its own, so the current time is passed as both bounds.
            var result = await _service.LaunchAction(Power.Id, PowerAction.Revoke, DateTime.Now, DateTime.Now,
                _revokeComment);

            if (result != null && result.data != null)
            {
                // The link is plain concatenation with no separator inserted, so MSignUrl must
                // already end where the returned id belongs.
                var msignUrl = config["MSignUrl"];
                var callbackUrl = config["ZalreviaEPowerCallbackUrl"];

                // CreateFlow false and actionType tell the signing page that this acts on an
                // existing power rather than creating one.
                await navigationService.GoToAsync("SignActionPage",
                    new Dictionary<string, object>
                    {
                        ["link"] = msignUrl + result.data.Data + "?returnUrl=" + callbackUrl,
                        ["resultId"] = result.data.Data,
                        ["powerId"] = PowerDetails.Id,
                        ["CreateFlow"] = false,
                        ["actionType"] = PowerAction.Revoke,
                    }, true);
            }

            IsBusy = false;
        }

        [RelayCommand]
        async Task SuspendButtonTapped()
        {
            CloseSuspendBottomSheet();
            IsBusy = true;

            // The today fallback only applies if the command runs while SuspendUntil is null,
            // which the enable rule normally prevents.
            var result = await _service.LaunchAction(Power.Id, PowerAction.Suspend, SuspendFrom,
                SuspendUntil ?? DateTime.Today, _suspendComment);

            if (result != null && result.data != null)
            {
                var msignUrl = config["MSignUrl"];
                var callbackUrl = config["ZalreviaEPowerCallbackUrl"];

                await navigationService.GoToAsync("SignActionPage", new Dictionary<string, object>
                {
                    ["link"] = msignUrl + result.data.Data + "?returnUrl=" + callbackUrl,
                    ["resultId"] = result.data.Data,
                    ["powerId"] = PowerDetails.Id,
                    ["CreateFlow"] = false,
                    ["actionType"] = PowerAction.Suspend,
                }, true);
            }

            IsBusy = false;
        }

        public void RevokeTextChanged(string comment)
        {
            // Revoke needs only a non-empty comment; the comment is stored for RevokeButtonTapped
            // to send.
            RevokeButtonEnabled = !string.IsNullOrEmpty(comment);
            _revokeComment = comment;
        }

        public void SuspendTextChanged(string comment)
        {
            // Evaluated against whatever SuspendUntil holds at the moment the text changes.
            SuspendButtonEnabled = !string.IsNullOrEmpty(comment) && SuspendUntil.HasValue;
            _suspendComment = comment;
        }

        [RelayCommand]
        async Task CopyCode()
        {
            // Copies the code of the current Power, which GetPowerDetails fills in from the
            // fetched details.
            await Clipboard.Default.SetTextAsync(Power.Code);
            // Short toast with font size 14; the token source is never cancelled, so the toast
            // runs its full duration.
            IToast toast = Toast.Make(Translations.Copied + "!", ToastDuration.Short, 14);
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            await toast.Show(cancellationTokenSource.Token);
        }


        /// <summary>
        /// async void because the interface method returns void, so exceptions here do not reach
        /// the caller. A PowerModel entry wins over PowerCode, and PowerCode must hold a boxed int
        /// or the cast throws.
        /// </summary>
        public async void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("PowerModel", out var obj))
            {
                await GetPowerDetails(((PowerModel)obj).Id);
            }
            else if (query.TryGetValue("PowerCode", out var id))
            {
                await GetPowerDetails((int)id);
            }

            // Both keys must be present. Only a successful signing outside the create flow pops
            // this page, returning the user past the finished action.
            if (query.TryGetValue("SignedSuccessfully", out var signedSuccessfully) &&
                query.TryGetValue("CreateFlow", out var createFlow))
            {
                var signedSuc = (bool)signedSuccessfully;
                var createFlowBool = (bool)createFlow;

                if (signedSuc && !createFlowBool)
                {
                    await navigationService.GoBackAsync(1, true);
                }
            }
        }

        /// <summary>
        /// Leaves the previous Power and PowerDetails in place if the response or its data is null.
        /// </summary>
        private async Task GetPowerDetails(int code)
        {
            IsBusy = true;
            var response = await _service.GetPowerDetails(code);
            if (response != null && response.data != null)
            {
                PowerDetails = response.data.Data;
                // Power is replaced, not updated, so the model passed in the query is discarded.
                // Initials take the first letter of each space-separated word, so "Green Valley
                // Farm" gives "GVF", and a null context name gives an empty string.
                Power = new PowerModel
                {
                    Id = PowerDetails.Id,
                    AuthorizedName = PowerDetails.AuthorizedName,
                    AuthorizationTypeName = PowerDetails.AuthorizationTypeName,
                    AuthorizingContextName = PowerDetails.AuthorizingContextName ?? "Unknown",
                    AuthorizingName = PowerDetails.CreatedBy,
                    AuthorizingContextIdn = PowerDetails.AuthorizingContextIdn,
                    AuthorizedIdn = PowerDetails.AuthorizedIdn,
                    Code = PowerDetails.Code,
                    ActualValidFrom = PowerDetails.ActualValidFrom,
                    ActualValidTo = PowerDetails.ActualValidTo,
                    CanRevoke = PowerDetails.CanRevoke,
                    CanSuspend = PowerDetails.CanSuspend,
                    Status = PowerDetails.FilterStatus,
                    Initials = PowerDetails.AuthorizingContextName != null
                        ? string.Join("", PowerDetails.AuthorizingContextName
                            .Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => s[0]))
                        : "",
                    DisplayName = PowerDetails.AuthorizingContextName ?? "Unknown"
                };

                ProcessAdditionalFields();
            }

            IsBusy = false;
        }

        /// <summary>
        /// Values equal to the literal text "null" are dropped. A checkbox prints only its name, a
        /// labelled field prints "Name: Label(Value)", for example Size, Large and 3 giving "Size:
        /// Large(3)", and any other field prints "Name: Value". Each entry is followed by a blank
        /// line.
        /// </summary>
        private void ProcessAdditionalFields()
        {
            var customFields = new StringBuilder();
            foreach (var field in PowerDetails.CustomFieldValues.Where(field => !string.Equals(field.Value, "null")))
            {
                if (field.Type == CustomFieldTypes.Checkbox)
                {
                    customFields.AppendLine($"{field.Name}");
                }
                else if (field.Label != null)
                {
                    customFields.AppendLine($"{field.Name}: {field.Label}({field.Value})");
                }
                else
                {
                    customFields.AppendLine($"{field.Name}: {field.Value}");
                }

                customFields.AppendLine("");
            }

            AdditionalFields = customFields.ToString();
            // With no remaining fields the builder yields an empty string, so the section is
            // hidden.
            ShowAdditionalFields = !string.IsNullOrEmpty(AdditionalFields);
        }
    }
}
