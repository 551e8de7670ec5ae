/*
 * Loads one invoice and shows its details, its payment status and the actions that go with that
 * status. Shell navigation parameters arrive in ApplyQueryAttributes, which picks a loader for the
 * invoice. It can fetch a paid confirmation, fetch by id and service, take a model passed in, or
 * fetch by id alone. When the payment flow returns with paymentData and a transactionId, the
 * outcome is posted once per transaction id and the invoice is reloaded. Each loader maps its
 * model into UiModel, and UpdateUiModel then sets colors, labels and button visibility. The
 * commands read the loaded models to start a payment, copy, download or email the invoice, or
 * navigate back.
 */
using System.Collections;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Payments.Models.Invoices;
using ZALREVIA.Payments.Enums;
using ZALREVIA.Payments.Models.PaymentProcess;
using ZALREVIA.Payments.Models.Services;
using ZALREVIA.Payments.Views.Invoice;
using ZALREVIA.Payments.Views.PaymentCompositeViews;
using ZALREVIA.Shared.Interfaces;
using InvoiceModel = ZALREVIA.Payments.Models.Invoices.InvoiceConfirmationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Payments.Models;

namespace ZALREVIA.Payments.ViewModels.Invoice;

public partial class InvoiceDetailsViewModel(INavigationService navigation) : BaseViewModel, IQueryAttributable
{
    /// <summary>
    /// Both services are created here rather than passed to the constructor; only the navigation
    /// service is injected.
    /// </summary>
    private readonly InvoicesServices _invoicesServices = new();

    private readonly PaymentProcessService _paymentService = new();
    private readonly INavigationService _navigationService = navigation;
    
    /// <summary>
    /// Invoice as returned by the details endpoints or handed over by the verify flow; null until
    /// one of those loads. The pay command reads it directly.
    /// </summary>
    private InvoiceDetailsModel _invoiceDetailsModel;
    /// <summary>
    /// First entry of the confirmation list, set only by GetInvoiceConfirmation. Download and email
    /// fall back to it when no details model is loaded.
    /// </summary>
    private InvoiceModel _invoiceConfirmationModel;
    /// <summary>
    /// Set by PostStatus when the posted result is OK, so the reload in DisplayInvoiceModelInUi
    /// shows Paid whatever status the server still reports.
    /// </summary>
    private bool paymentStatusOk;
    /// <summary>
    /// Last transaction id whose status was posted; compared in ApplyQueryAttributes so one
    /// transaction is posted at most once per view model.
    /// </summary>
    private string postedTransactionId;
    /// <summary>
    /// When true, a failed load and the Back command go to the dashboard route instead of popping
    /// one page.
    /// </summary>
    private bool InvoiceFromLink;

    /// <summary>
    /// Rebuilt as a whole object by DisplayInvoiceModelInUi or GetInvoiceConfirmation rather than
    /// edited field by field.
    /// </summary>
    [ObservableProperty] private InvoiceDetailsUiModel uiModel;
    
    /// <summary>
    /// Status badge color and label, written only by UpdateUiModel.
    /// </summary>
    [ObservableProperty] private Microsoft.Maui.Graphics.Color statusBackgroundColor;
    [ObservableProperty] private string statusName;
    [ObservableProperty] private string transactionId;
    
    /// <summary>
    /// Amount label and color also come from UpdateUiModel; the formatted amount itself lives in
    /// UiModel.Amount.
    /// </summary>
    [ObservableProperty] private string displayAmount;
    [ObservableProperty] private Microsoft.Maui.Graphics.Color amountColor;
    [ObservableProperty] private string amountName;
    
    /// <summary>
    /// Payment details handed back by the payment flow; together with TransactionId they trigger
    /// PostStatus.
    /// </summary>
    [ObservableProperty] private PaymentData payment;
    
    /// <summary>
    /// Paid shows the action buttons, while Active and PartiallyPaid show the pay button.
    /// ShowInvoice is false while a status is being posted and true once UiModel is rebuilt.
    /// </summary>
    [ObservableProperty] private bool showActionButtons;
    [ObservableProperty] private bool saveCard;
    [ObservableProperty] private bool showPayNowButton;
    [ObservableProperty] private bool showInvoice;
    
    /// <summary>
    /// Invoice loading runs only when invoiceID is present, but the payment keys further down are
    /// read in every case. The source flags are checked in a fixed order: history, then
    /// with-service, then verify, then plain id.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("invoiceID"))
        {
            bool invoiceFromPaymentHistory = false, invoiceFromPaymentWithService = false, invoiceFromVerify = false;
            var serviceID = "";

            if (query.ContainsKey("invoiceHistory"))
            {
                // History and with-service entries both read the service id from the same
                // invoiceServiceId key.
                invoiceFromPaymentHistory = (bool)query["invoiceHistory"];
                serviceID = (string)query["invoiceServiceId"];
            }
            
            if (query.ContainsKey("invoiceFromLink"))
            {
                InvoiceFromLink = (bool)query["invoiceFromLink"];
            }

            if (query.ContainsKey("invoiceWithService"))
            {
                invoiceFromPaymentWithService = (bool)query["invoiceWithService"];
                serviceID = (string)query["invoiceServiceId"];
            }
            
            if (query.ContainsKey("verifyInvoiceModel"))
            {
                invoiceFromVerify = true;
            }
            
            var invoiceID = (string)query["invoiceID"];

            // If both history and with-service flags are true, history wins. The null checks skip
            // a reload when a model is already held by this view model.
            if (invoiceFromPaymentHistory)
            {
                if (_invoiceConfirmationModel == null)
                {
                    GetInvoiceConfirmation(invoiceID, serviceID);
                }
            }
            else if (invoiceFromPaymentWithService)
            {
                if (_invoiceDetailsModel == null)
                {
                    GetInvoiceByIdAndService(invoiceID, serviceID);
                }
            }
            else if (invoiceFromVerify)
            {
                // The verify flow passes the model itself, so no request is made unless it is
                // paid. Paid invoices still fetch their confirmation by OrderKey and ServiceID.
                _invoiceDetailsModel = (InvoiceDetailsModel)query["verifyInvoiceModel"];
                if (_invoiceDetailsModel.Status == OrderStatus.Paid)
                {
                    GetInvoiceConfirmation(_invoiceDetailsModel.OrderKey, _invoiceDetailsModel.ServiceID);
                }
                else
                {
                    DisplayInvoiceModelInUi();
                }
            }
            else
            {
                // Plain id route; GetInvoiceById itself switches to the confirmation when the
                // fetched invoice is Paid.
                if (_invoiceDetailsModel == null)
                {
                    GetInvoiceById(invoiceID);
                }
            }
        }

        // These keys are handled even without invoiceID, so the return from the payment flow can
        // carry only payment data.
        if (query.ContainsKey("paymentData"))
        {
            Payment = (PaymentData)query["paymentData"];
        }
        
        if (query.ContainsKey("transactionId"))
        {
            TransactionId = (string)query["transactionId"];
        }

        if (query.ContainsKey("saveCard"))
        {
            SaveCard = (bool)query["saveCard"];
        }

        // Example: a first return with transactionId "T1" posts and stores "T1"; a later query
        // with "T1" again is skipped. A new id posts again, but only if Payment is set.
        if (Payment != null && TransactionId != null && TransactionId != postedTransactionId)
        {
            postedTransactionId = TransactionId;
            PostStatus();
        }

        // The values are used once: Shell hands a page its query again on later navigations,
        // which would post the payment's status again.
        query.Clear();
    }

    /// <summary>
    /// Posts the card payment outcome and routes on the reply. Success reloads the invoice; every
    /// other outcome shows an error and returns to the root page. The invoice is hidden during the
    /// post.
    /// </summary>
    private async Task PostStatus()
    {
        IsBusy = true;
        ShowInvoice = false;

        // When no fee-inclusive amount was set, the plain Amount is posted in its place.
        Payment.AmountWithMPayFee ??= Payment.Amount;

        var result = await _paymentService.PostPaymentStatus(TransactionId, Payment, SaveCard);
        
        IsBusy = false;
        
        if (result != null && result.data != null)
        {
            // Recorded before the switch so the reload through GetInvoiceById marks the invoice
            // Paid.
            paymentStatusOk = result.data.Result == PaymentStatus.OK;
            
            // ResultCode is checked first. "000" reloads, "116" shows the insufficient-funds
            // message, null falls through to the Result status, and any other code shows the
            // failed message with a call-your-bank line.
            switch (result.data.ResultCode)
            {
                case "000":
                    await GetInvoiceById(Payment.InvoiceId);
                    break;
                case "116":
                    await DisplayPaymentError(Translations.MessageInsuficientFunds);
                    break;
                case null:
                {
                    // Only OK reloads the invoice; every other status, including values not
                    // listed, ends in an error message.
                    switch (result.data.Result)
                    {
                        case PaymentStatus.FAILED:
                            await DisplayPaymentError(Translations.PaymentErrorFailed);
                            break;
                        case PaymentStatus.OK:
                            await GetInvoiceById(Payment.InvoiceId);
                            break;
                        case PaymentStatus.CREATED:
                            await DisplayPaymentError(Translations.PaymentErrorCreated);
                            break;
                        case PaymentStatus.PENDING:
                            await DisplayPaymentError(Translations.PaymentErrorPending);
                            break;
                        case PaymentStatus.DECLINED:
                            await DisplayPaymentError(Translations.PaymentErrorDeclinded);
                            break;
                        case PaymentStatus.REVERSED:
                            await DisplayPaymentError(Translations.PaymentErrorReversed);
                            break;
                        case PaymentStatus.AUTOREVERSED:
                            await DisplayPaymentError(Translations.PaymentErrorAutoreversed);
                            break;
                        case PaymentStatus.TIMEOUT:
                            await DisplayPaymentError(Translations.PaymentErrorTimeout);
                            break;
                        default:
                            await DisplayPaymentError(Translations.PaymentErrorFailed);
                            break;
                    }

                    break;
                }
                default:
                    await DisplayPaymentError($"{Translations.PaymentErrorFailed}\n{Translations.MessageCallYourBank}");
                    break;
            }
        }
        else
        {
            // Reached when the service returns no response or no data.
            await DisplayPaymentError(Translations.BankAccountUpdateFailed);
        }
    }

    /// <summary>
    /// Awaits the popup first, so the pop to root happens only after the user dismisses it.
    /// </summary>
    private async Task DisplayPaymentError(string text)
    {
        await _navigationService.OpenSimpleConfirmationPopupAsync(Translations.Error, Translations.Continue, "", false, text);
        await _navigationService.PopToRootAsync(true);
    }

    /// <summary>
    /// Used by the with-service route. Unlike GetInvoiceById it shows the invoice directly even
    /// when Paid, and a failure goes through DisplayPaymentError, which returns to the root page.
    /// </summary>
    private async Task GetInvoiceByIdAndService(string id, string service)
    {
        IsBusy = true;
        var getInvoicesResult = await _invoicesServices.GetInvoiceDetailsWithService(id, service);
        IsBusy = false;
        if (getInvoicesResult != null && getInvoicesResult.data != null)
        {
            _invoiceDetailsModel = getInvoicesResult.data;
            DisplayInvoiceModelInUi();
        }
        else
        {
            await DisplayPaymentError(Translations.GenericServiceUnavailableError);
        }
    }

    /// <summary>
    /// Fetches by id; a Paid invoice switches to its confirmation view, and any other status is
    /// mapped by DisplayInvoiceModelInUi.
    /// </summary>
    private async Task GetInvoiceById(string id)
    {
        IsBusy = true;
        var getInvoicesResult = await _invoicesServices.GetInvoiceDetails(id);
        IsBusy = false;
        if (getInvoicesResult != null && getInvoicesResult.data != null)
        {
            _invoiceDetailsModel = getInvoicesResult.data;
            
            if (_invoiceDetailsModel.Status == OrderStatus.Paid)
            {
                await GetInvoiceConfirmation(_invoiceDetailsModel.OrderKey, _invoiceDetailsModel.ServiceID);
            }
            else
            {
                DisplayInvoiceModelInUi();
            }
        }
        else
        {
            // On a failed load, the popup and the navigation after it run on the main thread. Link
            // entries go to the dashboard, and others go back one page.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await _navigationService.OpenInformationPopupAsync(string.Empty, Translations.CannotDisplayInvoice);
                if (InvoiceFromLink)
                {
                    await _navigationService.GoToAsync(@"//DashboardPage", true);
                }
                else
                {
                    await _navigationService.GoBackAsync(1, true);
                }
            });
        }
    }

    /// <summary>
    /// The service id is passed before the invoice id to the service call. The result always
    /// renders with Paid status and the PaidTo/PaidAt titles.
    /// </summary>
    private async Task GetInvoiceConfirmation(string invoiceId, string serviceId)
    {
        IsBusy = true;
        var confirmationResult = await _invoicesServices.GetInvoiceConfirmation(serviceId, invoiceId);
        IsBusy = false;

        if (confirmationResult != null && confirmationResult.data != null)
        {
            // Only the first confirmation is used; First throws on an empty list, and both
            // mappings likewise need at least one line.
            _invoiceConfirmationModel = confirmationResult.data.First();

            // PaymentProvider comes from the property named exactly "PaymentProvider" and is null
            // when that property is absent; the row is made visible here.
            UiModel = new InvoiceDetailsUiModel
            {
                OrganisationName = _invoiceConfirmationModel.Lines.First().DestinationAccount?.BeneficiaryName ?? "-",
                NoteTitle = _invoiceConfirmationModel.Reason,
                MPayInvoiceNumber = _invoiceConfirmationModel.InvoiceID,
                OrderKey = _invoiceConfirmationModel.OrderKey,
                
                InvoiceUserName = _invoiceConfirmationModel.CustomerName,
                InvoiceUserNameTitle = Translations.PaidTo,

                PaymentAt = _invoiceConfirmationModel.PaidAt,
                PaymentAtTitle = Translations.PaidAt,

                PaymentDestinationAccountIBAN = _invoiceConfirmationModel.Lines.First().DestinationAccount?.BankAccount ?? "-",
                
                PaymentProvider = _invoiceConfirmationModel.Properties.Find(obj =>
                    string.Equals(obj.Name, "PaymentProvider"))?.Value,
                PaymentProviderVisible = true,

                Amount = ParsersUtils.FormatDouble(_invoiceConfirmationModel.TotalAmount),
                ServiceIcon = $"https://portal.example{_invoiceConfirmationModel.ServiceIcon.ToLower()}",
            };
                
            // Status is forced to Paid here, whatever the confirmation holds.
            ShowInvoice = true;
            UpdateUiModel(OrderStatus.Paid);
            
        }
        else
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await _navigationService.OpenInformationPopupAsync(string.Empty, Translations.CannotDisplayInvoice);
                if (InvoiceFromLink)
                {
                    await _navigationService.GoToAsync(@"//DashboardPage", true);
                }
                else
                {
                    await _navigationService.GoBackAsync(1, true);
                }
            });
        }
    }

    /// <summary>
    /// Maps the details model into UiModel. Titles follow the status: Paid gives PaidTo,
    /// PartiallyPaid gives PartiallyPaidStatus, and anything else gives IssuedTo. For Paid or
    /// PartiallyPaid the date is PaidAtDate, then IssuedAtDate, then the current UTC time; for
    /// others it is IssuedAtDate, then UTC now. A null TotalAmountDue shows as 0.
    /// </summary>
    private void DisplayInvoiceModelInUi()
    {
        UiModel = new InvoiceDetailsUiModel
        {
            OrganisationName = _invoiceDetailsModel.Lines.First().DestinationAccount?.BeneficiaryName ?? "-",
            NoteTitle = _invoiceDetailsModel.Reason, 
            MPayInvoiceNumber = _invoiceDetailsModel.InvoiceID, 
            OrderKey = _invoiceDetailsModel.OrderKey,
            
            InvoiceUserName = _invoiceDetailsModel.CustomerName, 
            InvoiceUserNameTitle = _invoiceDetailsModel.Status == OrderStatus.Paid
                ? Translations.PaidTo
                : _invoiceDetailsModel.Status == OrderStatus.PartiallyPaid
                    ? Translations.PartiallyPaidStatus
                    : Translations.IssuedTo,
            
            PaymentAt = _invoiceDetailsModel.Status is OrderStatus.Paid or OrderStatus.PartiallyPaid
                ? _invoiceDetailsModel.PaidAtDate ?? _invoiceDetailsModel.IssuedAtDate ?? DateTime.UtcNow
                : _invoiceDetailsModel.IssuedAtDate ?? DateTime.UtcNow,
            PaymentAtTitle = _invoiceDetailsModel.Status is OrderStatus.Paid or OrderStatus.PartiallyPaid
                ? Translations.PaidAt
                : Translations.IssuedAt,
            
            PaymentDestinationAccountIBAN = _invoiceDetailsModel.Lines.First().DestinationAccount?.BankAccount ?? "-",  
            PaymentProvider =  "MAIB",
            PaymentProviderVisible = false,  
            
            Amount = ParsersUtils.FormatDecimal(_invoiceDetailsModel.TotalAmountDue.GetValueOrDefault()),
            
            ServiceIcon = $"https://portal.example{_invoiceDetailsModel.ServiceIcon.ToLower()}"
        };
        
        ShowInvoice = true;
        // After a successful post, paymentStatusOk overrides the server status with Paid.
        UpdateUiModel(paymentStatusOk ? OrderStatus.Paid : _invoiceDetailsModel.Status);
    }

    /// <summary>
    /// Colors are looked up by key in the application resources; a missing key or no current
    /// Application leaves the previous color. Statuses outside the switch change only the button
    /// flags.
    /// </summary>
    private void UpdateUiModel(OrderStatus status)
    {
        // Example: PartiallyPaid shows the pay button and hides the action buttons, Paid does the
        // reverse, and Expired hides both.
        ShowPayNowButton = status is OrderStatus.Active or OrderStatus.PartiallyPaid;
        ShowActionButtons = status is OrderStatus.Paid;
        
        switch (status)
        {
            case OrderStatus.Active:
                if (Microsoft.Maui.Controls.Application.Current != null &&
                    Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("Red_F03A3A", out var colorReretta))
                {
                    StatusBackgroundColor = (Microsoft.Maui.Graphics.Color)colorReretta;
                }
                if (Microsoft.Maui.Controls.Application.Current != null &&
                    Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("PayGreen", out var colorPayGreen))
                {
                    AmountColor = (Microsoft.Maui.Graphics.Color)colorPayGreen;
                }
                AmountName = $"{Translations.ForPayment}:";
                StatusName = Translations.Unpaid;
                break;
            case OrderStatus.PartiallyPaid:
                if (Microsoft.Maui.Controls.Application.Current != null &&
                    Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("Yellow100Accent", out var colorYellow))
                {
                    StatusBackgroundColor = (Microsoft.Maui.Graphics.Color)colorYellow;
                }
                if (Microsoft.Maui.Controls.Application.Current != null &&
                    Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("PayGreen", out var colorPayGreen1))
                {
                    AmountColor = (Microsoft.Maui.Graphics.Color)colorPayGreen1;
                }
                AmountName = $"{Translations.ForPayment}:";
                StatusName = Translations.PartiallyPaidStatus;
                break;
            case OrderStatus.Paid:
                if (Microsoft.Maui.Controls.Application.Current != null &&
                    Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("PayGreen", out var colorPayGreen2))
                {
                    StatusBackgroundColor = (Microsoft.Maui.Graphics.Color)colorPayGreen2;
                }
                if (Microsoft.Maui.Controls.Application.Current != null &&
                    Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("PayGreen", out var colorPayGreen3))
                {
                    AmountColor = (Microsoft.Maui.Graphics.Color)colorPayGreen3;
                }
                AmountName = $"{Translations.Paid}:";
                StatusName = Translations.Paid;
                break;
            case OrderStatus.Expired:
                if (Microsoft.Maui.Controls.Application.Current != null &&
                    Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("Red_F03A3A", out var colorReretta2))
                {
                    StatusBackgroundColor = (Microsoft.Maui.Graphics.Color)colorReretta2;
                }
                if (Microsoft.Maui.Controls.Application.Current != null &&
                    Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("Gray_828282", out var colorGray))
                {
                    AmountColor = (Microsoft.Maui.Graphics.Color)colorGray;
                }
                AmountName = $"{Translations.Global}:";
                StatusName = Translations.Expired;
                break;
            // These four statuses use gray for both colors and share the Expired label and the
            // Global amount label.
            case OrderStatus.Refunded:
            case OrderStatus.Cancelled:
            case OrderStatus.Completed:
            case OrderStatus.Refunding:
                if (Microsoft.Maui.Controls.Application.Current != null &&
                    Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("Gray_828282", out var colorGray2))
                {
                    StatusBackgroundColor = (Microsoft.Maui.Graphics.Color)colorGray2;
                }
                if (Microsoft.Maui.Controls.Application.Current != null &&
                    Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("Gray_828282", out var colorGray3))
                {
                    AmountColor = (Microsoft.Maui.Graphics.Color)colorGray3;
                }
                AmountName = $"{Translations.Global}:";
                StatusName = Translations.Expired;
                break;
        }
    }

    /// <summary>
    /// After a payment (TransactionId set), Back pops to root so the payment pages are left behind.
    /// Otherwise link entries go to the dashboard and others go back one page.
    /// </summary>
    [RelayCommand]
    public async Task Back()
    {
        Logg.Log("Back invoice: " + InvoiceFromLink.ToString());

        // Only a non-empty TransactionId counts as a finished payment here.
        if (!string.IsNullOrEmpty(TransactionId))
        {
            Logg.Log("Back invoice IsNullOrEmpty: " + TransactionId);
            await _navigationService.PopToRootAsync(true);
        }
        else
        {
            if (InvoiceFromLink)
            {
                await _navigationService.GoToAsync(@"//DashboardPage", true);
            }

            else
            {
                await _navigationService.GoBackAsync(1, true);
            }   
        }
    }

    /// <summary>
    /// Builds the payment request from the details model. It is reachable only through the pay
    /// button, which shows only after a details model is mapped.
    /// </summary>
    [RelayCommand]
    private async Task GoToPaymentProcessMain()
    {
        var beneficiariesAmount = new List<BeneficiaryAmount>();

        // Each invoice line becomes one beneficiary keyed by its LineID, with the line reason as
        // value and the amount converted to decimal.
        foreach (var line in _invoiceDetailsModel.Lines)
        {
            beneficiariesAmount.Add(new BeneficiaryAmount {
                Beneficiary = new Beneficiary
                {
                    Key = line.LineID,
                    Value = line.Reason,
                },
                Amount = (decimal)line.Amount
            });
        }
        
        var invoiceProps = new List<Prop>();

        // Invoice properties are copied over with their type fixed to "string".
        foreach (var prop in _invoiceDetailsModel.Properties)
        {
            invoiceProps.Add(new Prop {
                DisplayName = prop.DisplayName,
                Name = prop.Name,
                Type = "string",
                Value = prop.Value,
            });
        }

        var invoiceData = new Dictionary<string, object>
        {
            {
                "PaymentData", new PaymentData
                {
                    SimpleBaseAmount = _invoiceDetailsModel.TotalAmountDue?.ToString("0.00").Replace(",", ".") ?? "0.00",
                    Amount = _invoiceDetailsModel.TotalAmountDue?.ToString("0.00").Replace(",", ".") ?? "0.00",
                    Beneficiaries = beneficiariesAmount,
                    Properties = invoiceProps,
                    InvoiceId = _invoiceDetailsModel.InvoiceID,
                    OrderKey = _invoiceDetailsModel.OrderKey,
                    SaveAsTemplate = false,
                    Service = new ServiceModel
                    {
                        ServiceID = _invoiceDetailsModel.ServiceID,
                        Name = new LocalizedObject()
                        {
                            Romanian = _invoiceDetailsModel.Reason
                        },
                        Icon = $"https://portal.example{_invoiceDetailsModel.ServiceIcon.ToLower()}",
                        ServiceProviderName = new LocalizedObject {
                            Romanian = _invoiceDetailsModel.Reason
                        }
                    }
                }
            },
        };
             
        // The whole PaymentData travels under the single "PaymentData" key to the payment page.
        await _navigationService.GoToAsync("PaymentProcessMainPage", invoiceData, true);
    }

    [RelayCommand]
    private async Task CopyLink()
    {
        // Copies the invoice number shown in UiModel, then confirms with a short toast at font
        // size 14.
        await Clipboard.Default.SetTextAsync(UiModel.MPayInvoiceNumber);
        
        IToast toast = Toast.Make($"{Translations.Copied}!", ToastDuration.Short, 14);
        // The token source is never cancelled, so the toast runs its full short duration.
        var cancellationTokenSource = new CancellationTokenSource();
        await toast.Show(cancellationTokenSource.Token);
    }
    
    [RelayCommand]
    private async Task DownloadInvoice()
    {
        IsBusy = true;
        // Prefers the details model and falls back to the confirmation, which is the only model
        // loaded on the history route. The service id is passed first, then the order key.
        var getDownloadResult = await _invoicesServices.DownloadInvoice(_invoiceDetailsModel == null ? _invoiceConfirmationModel.ServiceID : _invoiceDetailsModel.ServiceID, _invoiceDetailsModel == null ? _invoiceConfirmationModel.OrderKey : _invoiceDetailsModel.OrderKey);
        IsBusy = false;
        
        // A failed download does nothing further; a returned file opens in the system share sheet.
        if (getDownloadResult != null && getDownloadResult.data != null)
        {
            await Share.Default.RequestAsync(new ShareFileRequest
            {
                Title = Translations.Share,
                File = getDownloadResult.data
            });
        }
    }
    
    [RelayCommand]
    private async Task SendByEmail()
    {
        // Uses the same details-or-confirmation fallback as DownloadInvoice and opens the email
        // bottom sheet as a modal with the service id and order key.
        await _navigationService.PushModalAsync<SendByEmailBottomSheet>(new Dictionary<string, object>
        {
            { "serviceId", _invoiceDetailsModel == null ? _invoiceConfirmationModel.ServiceID : _invoiceDetailsModel.ServiceID },
            { "orderKey", _invoiceDetailsModel == null ? _invoiceConfirmationModel.OrderKey : _invoiceDetailsModel.OrderKey }
        }, true);
    }
}
