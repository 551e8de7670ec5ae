/*
 * Collects an email address in a modal and checks it against a regex. It then sends an invoice by
 * email using the service id and order key set by `ApplyQueryAttributes`. The view supplies
 * `ShowSnackMessage`, which reports the outcome, and `isSendSuccess` records it. The send button
 * is enabled by any typed text; validity is only enforced when sending.
 */
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.ViewModels;
namespace ZALREVIA.Payments.ViewModels.Invoice;

public partial class SendByEmailViewModel : BaseViewModel, IModalQueryAttributable
{
    private readonly INavigationService _navigationService;
    /// <summary>
    /// Assigned by the view; `SendByEmail` invokes it with a success flag and a translated message
    /// after every send attempt.
    /// </summary>
    public Action<bool, string> ShowSnackMessage;

    [ObservableProperty]
    private bool showEmailError;

    [ObservableProperty]
    private bool showSpacer;

    [ObservableProperty]
    private bool sendButtonClickable;

    private InvoicesServices _invoicesServices = new InvoicesServices();
    /// <summary>
    /// Starts true and is overwritten by each send attempt.
    /// </summary>
    public bool isSendSuccess = true;
    public SendByEmailViewModel(INavigationService navigation)
    {
        _navigationService = navigation;
    }
    #region COMMANDS

    [RelayCommand]
    public async Task Back()
    {
        await _navigationService.PopModalAsync(true);
    }

    /// <summary>
    /// Latest text from `EmailChanged`; `SendByEmail` validates and sends this value.
    /// </summary>
    private string _emailAddress {get;set;}


    [RelayCommand]
    private void EmailChanged(string text)
    {
        _emailAddress = text;
        // Any non-empty text enables sending, and typing hides a previous error until the next
        // check.
        SendButtonClickable = text.Length > 0;
        ShowEmailError = false;
    }

    [RelayCommand]
    public void VerifyEmail(string text)
    {
        bool isValid = ValidateEmail(text);
        ShowEmailError = !isValid;
    }

    private bool ValidateEmail(string email)
    {
        string pattern = @"^[a-zA-Z0-9_.+-]+@[a-zA-Z0-9-]+\.[a-zA-Z0-9-.]+$";
        return !string.IsNullOrEmpty(email) && Regex.IsMatch(email, pattern);
    }

    [RelayCommand]
    private void KeyboardClosed()
    {
        // Flips rather than sets, so each call alternates the spacer's visibility.
        ShowSpacer = !ShowSpacer;
    }

    [RelayCommand]
    private async Task SendByEmail()
    {
        KeyboardHelper.HideKeyboard();
        // `VerifyEmail` updates the error flag, and the check is repeated here to decide whether
        // to send.
        VerifyEmail(_emailAddress);
        bool isValid = ValidateEmail(_emailAddress);
        if (isValid)
        {
            IsBusy = true;

                // Uses the values from `ApplyQueryAttributes`; any that were never supplied are
                // sent as null.
                if (await _invoicesServices.SendInvoiceByEmail(_serviceId, _emailAddress, _orderKey))
                {
                    isSendSuccess = true;
                    ShowSnackMessage.Invoke(true, Translations.MessageWasSent);
                }
                else
                {
                    isSendSuccess = false;
                    ShowSnackMessage.Invoke(false, Translations.BankAccountUpdateFailed);
                }

            IsBusy = false;
        }
    }

    #endregion

    #region QUERY ATTRIBUTES
    private string _serviceId {get;set;}

    private string _orderKey {get;set;}

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Keys are matched exactly ("serviceId", "orderKey"), and a missing key leaves the earlier
        // value in place.
        if (query.TryGetValue("serviceId", out object tmp))
        {
            _serviceId = (string)tmp;
        }
        if (query.TryGetValue("orderKey", out object tmp1))
        {
            _orderKey = (string)tmp1;
        }
    }
    #endregion
}
