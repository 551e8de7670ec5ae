/*
 * Builds the invoice summary shown before payment from navigation parameters, then submits the
 * invoice and hands off to the payment process. ApplyQueryAttributes fills the beneficiary list
 * and totals, sets the step indicator flags, and copies the form properties into a display list
 * with customer type and locality rewritten, adding a fixed 1.20 fee when the customer is not an
 * individual. PayNow posts the untouched properties, base total and beneficiaries, consumes the
 * shared save-as-template flag, fetches invoice details for the returned order key and navigates
 * with a PaymentData bundle. Within one call, beneficiaries and region or locality names are read
 * before properties, so the fee and locality text use values from that same call.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Models.Invoices;
using ZALREVIA.Payments.Models.Templates;
using ZALREVIA.Payments.Network;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Payments.Validators;
using ZALREVIA.Payments.Views.Forms;
using ZALREVIA.Payments.Views.PaymentProcess;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;

namespace ZALREVIA.Payments.ViewModels.Forms;

public partial class FormInvoiceViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;
    private FormsService _service = new FormsService();
    private InvoicesServices _invoiceService = new InvoicesServices();

    #region Observable Properties

    [ObservableProperty]
    public ServiceModel service;

    /// <summary>
    /// Total holds the formatted beneficiary sum, plus 1.20 for non-individual customers, and
    /// TotalFeeMpay is always set to the same string.
    /// </summary>
    [ObservableProperty]
    public string total;

    [ObservableProperty]
    public string totalFeeMpay;

    /// <summary>
    /// Base sum without the fee; this is what PayNow posts and what the fee is added to.
    /// </summary>
    [ObservableProperty]
    public string totalWithoutFees;

    [ObservableProperty]
    public bool showBenefs = true;

    [ObservableProperty]
    bool show3Indicators;

    [ObservableProperty]
    bool show2Indicators;

    [ObservableProperty]
    public bool showSaveTemplate;

    [ObservableProperty]
    public bool showMPayFee;

    #endregion Observable Properties

    #region Collections

    public ObservableCollection<BeneficiaryAmount> BeneficiariesList { get; set; } = [];

    /// <summary>
    /// Properties exactly as received, kept for posting and for PaymentData, while
    /// DisplayProperties holds separate copies whose values may be rewritten for display.
    /// </summary>
    public ObservableCollection<Prop> CompletedProperties { get; set; } = [];

    public ObservableCollection<Prop> DisplayProperties { get; set; } = [];

    /// <summary>
    /// Filled only when the fee applies, with one row for the base sum and one for the fee.
    /// </summary>
    public ObservableCollection<Prop> FeeProperties { get; set; } = [];

    #endregion Collections

    /// <summary>
    /// Plain fields, not observable, used to build the locality display text and passed on in
    /// PaymentData.
    /// </summary>
    public string localityName;

    public string regionName;

    public List<CustomSelectedItem> CustomizedSelections { get; set; } = [];

    #region Constructor

    public FormInvoiceViewModel(INavigationService navigation)
    {
        _navigationService = navigation;
    }

    #endregion Constructor

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("Beneficiaries"))
        {
            List<BeneficiaryAmount> beneficiaries = (List<BeneficiaryAmount>)query["Beneficiaries"];
            // Cleared first so that a repeated navigation with beneficiaries replaces the list
            // instead of appending to it.
            BeneficiariesList.Clear();

            foreach (BeneficiaryAmount ben in beneficiaries)
            {
                ben.DisplayAmount = ParsersUtils.FormatDecimal(ben.Amount);
                BeneficiariesList.Add(ben);
            }

            // With an empty list the totals keep their previous values. Example: amounts 10 and
            // 5.5 give 15.5, and all three total strings get the same FormatDecimal result until a
            // fee is added.
            if (beneficiaries.Count > 0)
            {
                decimal totalAmount = 0;
                foreach (BeneficiaryAmount ben in beneficiaries)
                {
                    totalAmount += ben.Amount;
                }

                Total = ParsersUtils.FormatDecimal(totalAmount);
                TotalWithoutFees = Total;
                TotalFeeMpay = Total;
            }
        }

        // Steps 2 shows two indicators and hides beneficiaries, 1 hides the save-template option,
        // and any other value shows three indicators. These flags are only set, never cleared, so
        // values set by an earlier call remain.
        if (query.ContainsKey("Steps"))
        {
            int data = ((int)query["Steps"]);

            // Turned on first so that only step 1 turns it off again.
            ShowSaveTemplate = true;

            if (data == 2)
            {
                Show2Indicators = true;
                ShowBenefs = false;
            }
            else if (data == 1)
            {
                ShowSaveTemplate = false;
            }
            else
            {
                Show3Indicators = true;
            }
        }

        if (query.ContainsKey("Service"))
        {
            Service = ((ServiceModel)query["Service"]);
        }

        if (query.ContainsKey("LocalityName"))
        {
            localityName = (string)query["LocalityName"];
        }

        if (query.ContainsKey("RegionName"))
        {
            regionName = (string)query["RegionName"];
        }

        if (query.ContainsKey("CustomizedSelections"))
        {
            CustomizedSelections = (List<CustomSelectedItem>)query["CustomizedSelections"];
        }

        if (query.ContainsKey("Properties"))
        {
            // Display rows are built only on the first call with properties; later calls only
            // recompute the fee total, so the display list is never duplicated.
            if (DisplayProperties.Count == 0)
            {
                foreach (Prop prop in (List<Prop>)query["Properties"])
                {
                    CompletedProperties.Add(prop);

                    // A new object, so rewriting Value below changes only what is shown, not what
                    // is posted.
                    Prop displayProp = new Prop()
                    {
                        DisplayName = prop.DisplayName,
                        Name = prop.Name,
                        PropId = prop.PropId,
                        Id = prop.Id,
                        Value = prop.Value,
                        Type = prop.Type,
                        DisplayOrder = prop.DisplayOrder
                    };

                    // Value "1" displays as an individual with no fee, and any other value
                    // displays as a legal person with the fee; if several CustomerType rows exist,
                    // the last one decides ShowMPayFee.
                    if (prop.Type == "CustomerType")
                    {
                        if (prop.Value == "1")
                        {
                            displayProp.Value = Translations.Individual;
                            ShowMPayFee = false;
                        }
                        else
                        {
                            displayProp.Value = Translations.LegalPerson;
                            ShowMPayFee = true;
                        }
                    }

                    if (prop.Type == "locality")
                    {
                        // Built from names read earlier; if neither was ever supplied, string
                        // concatenation of nulls leaves just ", ".
                        displayProp.Value = regionName + ", " + localityName;
                    }

                    DisplayProperties.Add(displayProp);
                }

                // Example: TotalWithoutFees of 15.50 parses to 15.50, and adding 1.2 gives 16.70,
                // which is formatted into Total and TotalFeeMpay.
                if (ShowMPayFee)
                {
                    //SERVICE AMMOUNT
                    Prop displaySum = new Prop()
                    {
                        DisplayName = Translations.ServiceSumm,
                        Name = "suma",
                        Value = TotalWithoutFees
                    };

                    //MPAY FEE
                    Prop displayMPay = new Prop()
                    {
                        DisplayName = Translations.MPayFee,
                        Name = "mpay",
                        Value = "1.20"
                    };

                    FeeProperties.Add(displaySum);
                    FeeProperties.Add(displayMPay);

                    decimal amount = ParsersUtils.ParseStringDecimal(TotalWithoutFees);

                    Total = ParsersUtils.FormatDecimal(amount + 1.2m);
                    TotalFeeMpay = Total;
                }
            }
            else
            {
                // On later calls the display rows already exist, so only the fee total is
                // recomputed from the base sum, stopping at the first non-individual CustomerType.
                foreach (Prop prop in (List<Prop>)query["Properties"])
                {
                    if (prop.Type == "CustomerType")
                    {
                        if (prop.Value != "1")
                        {
                            decimal amount = ParsersUtils.ParseStringDecimal(TotalWithoutFees);

                            Total = ParsersUtils.FormatDecimal(amount + 1.2m);
                            TotalFeeMpay = Total;
                            return;
                        }
                    }
                }
            }
        }
    }

    #region Commands

    [RelayCommand]
    public async Task PayNow()
    {
        await RunIsBusyTaskAsync(async () =>
        {
            IsBusy = true;

            // Copies of the collections are passed, and the base sum is posted, not the total with
            // the fee.
            var response = await _service.PostInvoice(new List<Prop>(CompletedProperties), TotalWithoutFees, Service, new List<BeneficiaryAmount>(BeneficiariesList));

            IsBusy = false;

            bool save = false;
            // The shared flag defaults to false when absent and is removed right after, whatever
            // the post outcome, so it does not carry over to a later payment.
            if (DataStorageSingleton.Instance.Get("SaveAsTemplate") != null)
            {
                save = (bool)DataStorageSingleton.Instance.Get("SaveAsTemplate");
            }

            DataStorageSingleton.Instance.Pop("SaveAsTemplate");

            // When the post returns no data, or the details lookup below fails, the method ends
            // without navigating.
            if (response != null && response.data != null)
            {
                // The order key from the post is used both to fetch the invoice details and as
                // OrderKey in PaymentData.
                string orderKey = response.data.generateOrderResult;

                IsBusy = true;

                var invoiceDetails = await _invoiceService.GetInvoiceDetails(orderKey);

                IsBusy = false;

                if (invoiceDetails != null && invoiceDetails.data != null)
                {
                    Dictionary<string, object> data = new Dictionary<string, object>()
                    {
                        { "PaymentData", new PaymentData()
                            {
                                SimpleBaseAmount = this.TotalWithoutFees,
                                AmountWithMPayFee = this.TotalFeeMpay,
                                Amount = this.Total,
                                Beneficiaries = new List<BeneficiaryAmount>(BeneficiariesList),
                                Properties = new List<Prop>(CompletedProperties),
                                InvoiceId = invoiceDetails.data.InvoiceID,
                                SaveAsTemplate = save,
                                RegionName = this.regionName,
                                LocalityName = this.localityName,
                                Service = this.Service,
                                OrderKey = orderKey,
                                CustomSelectedItems = CustomizedSelections
                            }
                        }
                    };

                    // These shared entries are removed only once the invoice has been created and
                    // its details loaded, right before the handoff.
                    DataStorageSingleton.Instance.Pop("Locality");
                    DataStorageSingleton.Instance.Pop("Region");

                    // The payment page receives all amounts, copies of the lists, the invoice id
                    // and the save flag in one PaymentData parameter.
                    await _navigationService.GoToAsync(nameof(PaymentProcessMainPage), data, true);
                }
            }
        });
    }

    /// <summary>
    /// Returns one page back without submitting anything.
    /// </summary>
    [RelayCommand]
    public async Task Back() => await _navigationService.GoBackAsync(1, true);

    #endregion Commands
}
