/*
 * Runs the last step of a compensation request: it shows the data gathered on earlier pages and,
 * once the user consents, submits it. Shell navigation passes the company, IBAN, both bill lists,
 * contact details and aid answers to ApplyQueryAttributes. That must happen before NextStep, or
 * the request is sent with the empty placeholders set in the constructor. NextStep reads the
 * requester's identity from SecureStorage and enrolls the chosen IBAN through BankAccountService.
 * Only when enrollment returns true does it send the request through DashboardApiService, then
 * shows a translated alert and, on success, opens the dashboard.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Compensation.Models;
using ZALREVIA.Payments.Network;
using ZALREVIA.Payments.Models;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Networking.Models.Compensations.ResponseModels;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using ZALREVIA.Payments.Models.PaymentsHistory;

namespace ZALREVIA.Compensation.ViewModels
{
    public partial class CompensationConfirmationViewModel : BaseViewModel, IQueryAttributable
    {
        /// <summary>
        /// Both services are created in the constructor rather than injected, so each instance of
        /// this view model has its own pair.
        /// </summary>
        private readonly DashboardApiService _dashboardService;
        private readonly BankAccountService _bankAccountService;


        /// <summary>
        /// The generated properties of these fields are what ApplyQueryAttributes sets and what
        /// NextStep reads when it builds the request.
        /// </summary>
        [ObservableProperty] private Iban _ibanSelected;
        [ObservableProperty] private Company _currentCompany;
        /// <summary>
        /// ApplyQueryAttributes replaces these collections with new ones rather than adding items,
        /// so bindings are notified through the property change.
        /// </summary>
        [ObservableProperty] public ObservableCollection<CompensationInvoice> _defaultBills;
        [ObservableProperty] public ObservableCollection<Bill> _customBills;
        [ObservableProperty] private string _currentEmail;
        [ObservableProperty] private string _currentPhone;
        /// <summary>
        /// NextStep does nothing but toggle IsBusy unless this is true.
        /// </summary>
        [ObservableProperty] public bool _isConsentSelected;

        /// <summary>
        /// AidAmount stays a string all the way into the request; it is never parsed here.
        /// </summary>
        [ObservableProperty] private bool _otherAid;
        [ObservableProperty] private string _aidAmount;



        /// <summary>
        /// Only Close uses the injected navigation; NextStep navigates through Shell.Current
        /// instead.
        /// </summary>
        private INavigationService _navigationService;

        

        public CompensationConfirmationViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            _dashboardService = new DashboardApiService(); 
            _bankAccountService = new BankAccountService();
            // Empty placeholders keep bindings and NextStep away from null before any query
            // arrives; BankCode is left unset.
            _ibanSelected = new Iban { IbanNumber = "" };
            _currentCompany = new Company { Name = "", Idno = "" };
            _defaultBills = new ObservableCollection<CompensationInvoice>();
            _customBills = new ObservableCollection<Bill>();
            _currentEmail = "";
            _currentPhone = "";
            _aidAmount = "";


        }

        /// <summary>
        /// Each key is optional, and a missing key keeps the previous value. The casts are direct,
        /// so a value of another type throws InvalidCastException. For example, an array passed
        /// under "defaultBills" throws because only a List&lt;CompensationInvoice&gt; is accepted.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {

            if (query.TryGetValue("company", out var company))
            {
                CurrentCompany = (Company)company;
            }

            if (query.TryGetValue("iban", out var iban)) 
            { 
                IbanSelected = (Iban)iban;
            }


            if (query.TryGetValue("defaultBills", out var defaultBills))
            {
                // The ObservableCollection constructor copies the list's items, so later changes
                // to the caller's list do not show up here.
                DefaultBills = new ObservableCollection<CompensationInvoice>((List<CompensationInvoice>)defaultBills);
            }

            if (query.TryGetValue("customBills", out var customBills))
            {
                CustomBills = new ObservableCollection<Bill>((List<Bill>)customBills);
            }

            if (query.TryGetValue("email", out var email)) 
            { 
                CurrentEmail = (string)email;
            }

            if (query.TryGetValue("phoneNumber", out var phone))
            {
                CurrentPhone = (string)phone;
            }

            if (query.TryGetValue("otherAid", out var otherAid))
            {
                // Unboxing to bool throws if the "otherAid" value is null, while the string casts
                // just store null.
                OtherAid = (bool)otherAid;
            }

            if (query.TryGetValue("aidAmount", out var aidAmount))
            {
                AidAmount = (string)aidAmount;
            }

        }


        /// <summary>
        /// The toolkit generates NextStepCommand from this method for the view to bind.
        /// </summary>
        [RelayCommand]
        async Task NextStep()
        {

            IsBusy = true;

            // A missing SecureStorage key becomes an empty string, so the request is still sent,
            // with empty identity fields.
            var idnp = await SecureStorage.GetAsync("nameIdentifier") ?? string.Empty;
            var name = await SecureStorage.GetAsync("firstName") ?? string.Empty;
            var surname = await SecureStorage.GetAsync("lastName") ?? string.Empty;


            if (IsConsentSelected)
            {
                // The same code fills both Code and ServiceCode of the enrollment model.
                string serviceCode = "ODA04";

                // Awaited before enrollment; nothing it returns is read here.
                await _bankAccountService.SearchBank();
                // The selected IBAN and bank code are enrolled first. A false result skips the
                // request and shows no alert, and the method falls through to clearing IsBusy.
                bool isBankAccountChanged = await _bankAccountService.PostEnrollment(new PayinModel() { Code = serviceCode, Name = "compensatii", ServiceCode = serviceCode }, new IbanModel() { Number = IbanSelected.IbanNumber, BankCode = IbanSelected.BankCode });

                if (isBankAccountChanged)
                {
                    // Each custom bill carries only its first selected image. FileType comes from
                    // that image's extension, so "bill.png" becomes "image/png". A bill with no
                    // image gets null FileName and FileContent encoded from an empty byte array.
                    // IssueDate is read in the "dd.MM.yyyy" form the bills step checks, whatever
                    // the app's language. A null Quantity is sent as 0.
                    var requestData = new ZALREVIA.Shared.Networking.Models.Compensations.RequestModels.CompensationRequest
                    {
                        RequestorFirstName = name,
                        RequestorLastName = surname,
                        RequestorCompanyName = CurrentCompany.Name,
                        RequestorIdnp = idnp,
                        RequestorIdno = CurrentCompany.Idno,
                        RequestorEmail = CurrentEmail,
                        RequestorPhone = CurrentPhone,
                        RequestorConsent = true,
                        RequestedDate = DateTime.Now,
                        OtherAid = OtherAid,
                        AidAmount = AidAmount,
                        Iban = IbanSelected.IbanNumber,
                        BankCode = IbanSelected.BankCode,
                        DefaultInvoices = DefaultBills.ToList(),
                        CustomInvoices = CustomBills.Select(b => new ZALREVIA.Shared.Networking.Models.Compensations.RequestModels.CustomInvoice
                        {
                            InvoiceNumber = b.Id,
                            CustomerNumber = b.Nlc,
                            IssueDate = DateTime.ParseExact(b.Date ?? "", "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture),
                            Amount = b.Quantity.GetValueOrDefault(),
                            VoltageType = b.Tension,
                            Provider = b.Provider,
                            File = new ZALREVIA.Shared.Networking.Models.Compensations.RequestModels.FileAttachment
                            {

                                FileName = b.SelectedImages?.FirstOrDefault()?.ImageName,
                                FileType = $"image/{Path.GetExtension(b.SelectedImages?.FirstOrDefault()?.ImageName)?.TrimStart('.')}",
                                FileContent = Convert.ToBase64String(b.SelectedImages?.FirstOrDefault()?.SourceBytes ?? Array.Empty<byte>()),

                            }
                        }).ToList()
                    };

                    // The same IBAN and bank code go into the request body after enrollment.
                    var response = await _dashboardService.CreateCompensationRequest(requestData);


                    // On success the alert is awaited before navigating, so the user must dismiss
                    // it before the dashboard opens. No answer (offline) gets the generic error.
                    if (response?.data?.Success == true)
                    {
                        await Shell.Current.DisplayAlert(Translations.CompensationSuccessMessageTitle, Translations.CompensationSuccessMessageContent, Translations.Continue);
                        await Shell.Current.GoToAsync("//DashboardPage");
                    }
                    else
                    {
                        // A null response or missing data leaves error null, which reaches the
                        // default branch.
                        string error = response?.data?.Error;

                        // Matching is exact and case-sensitive, so a code that differs only in
                        // spacing or case gets the generic message.
                        switch (error)
                        {
                            case "RequestorConsent_Error":
                                await Shell.Current.DisplayAlert(Translations.Error, Translations.CompensationRequestorConsentError, Translations.Continue);
                                break;
                            case "NotEligibleError_Error":
                                await Shell.Current.DisplayAlert(Translations.Error, Translations.CompensationNotEligibleError, Translations.Continue);
                                break;
                            case "UniqueInvoiceNumber_Error":
                                await Shell.Current.DisplayAlert(Translations.Error, Translations.CompensationUniqueInvoiceNumberError, Translations.Continue);
                                break;
                            case "DuplicateInvoiceNumber_Error":
                                await Shell.Current.DisplayAlert(Translations.Error, Translations.CompensationDuplicateInvoiceNumberError, Translations.Continue);
                                break;
                            case "Invalid_Time_Range":
                                await Shell.Current.DisplayAlert(Translations.Error, Translations.CompensationInvalidTimeRangeError, Translations.Continue);
                                break;
                            case "Invalid_Default_Invoice":
                                await Shell.Current.DisplayAlert(Translations.Error, Translations.CompensationInvalidDefaultInvoiceError, Translations.Continue);
                                break;
                            // Some server codes are English sentences rather than identifiers, and
                            // they must match character for character.
                            case "Provider or Tariff not found":
                                await Shell.Current.DisplayAlert(Translations.Error, Translations.CompensationProviderOrTariffNotFoundError, Translations.Continue);
                                break;
                            case "IBAN field required":
                                await Shell.Current.DisplayAlert(Translations.Error, Translations.CompensationIbanFieldRequiredError, Translations.Continue);
                                break;
                            case "BankCode field required":
                                await Shell.Current.DisplayAlert(Translations.Error, Translations.CompensationBankCodeFieldRequired, Translations.Continue);
                                break;
                            // Unknown codes, and a null code, show the word Error as both title
                            // and message.
                            default:
                                await Shell.Current.DisplayAlert(Translations.Error, Translations.Error, Translations.Continue);
                                break;
                        }
                    }
                }
            }

            // Reached on every path that does not throw: no consent, failed enrollment, success
            // and each error alert.
            IsBusy = false;
        }


        /// <summary>
        /// Opens a fixed external document with the system's handler for the address.
        /// </summary>
        [RelayCommand]
        async Task NavigateLink()
        {
            await Launcher.OpenAsync("https://monitorul.gov.md/ro/monitorul/view/pdf/3033#page=49");
        }

        /// <summary>
        /// Delegates to the injected navigation service, going back one step.
        /// </summary>
        [RelayCommand]
        async Task Close()
        {
            await this._navigationService.GoBackAsync(1, true);
        }



    }
}
