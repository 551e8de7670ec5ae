/*
 * Drives the payment-method screen for one invoice, letting the user pay with a saved card, a new
 * card, a Google/Apple wallet or MIA. Navigation hands in PaymentData through
 * ApplyQueryAttributes, which decides whether the payer is a legal entity and loads the fee
 * percentages. IsCardPaymentProhibited then hides or shows methods from the service and invoice
 * details. Each payment path asks a service for a payment URL and opens it in a web view or the
 * web authenticator, passing PaymentData onward. For legal entities the bank fee is added into
 * PaymentData's amounts before the request is sent.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Models;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Models.Invoices;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Authentication;
using Microsoft.Maui.Controls;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Payments.Models.PaymentProcess;
using ZALREVIA.Payments.Utils;

namespace ZALREVIA.Payments.ViewModels.PaymentProcess
{
    public partial class PaymentProcessMainViewModel : BaseViewModel, IQueryAttributable
    {
        /// <summary>
        /// Each service is created here rather than injected; only configuration and navigation
        /// come from the container.
        /// </summary>
        private readonly InvoicesServices _invoicesServices = new InvoicesServices();
        private PaymentProcessService _service = new PaymentProcessService();
        private FormsService _serviceForms = new FormsService();
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Read only for the "ZalreviaPaymentCallbackUrl" key that ends the wallet
        /// web-authentication flow.
        /// </summary>
        private readonly IConfiguration _config;
        /// <summary>
        /// Filled on the main thread by FetchPaymentProviderModels after the constructor starts it,
        /// so the list may still be empty when the page first appears.
        /// </summary>
        public ObservableCollection<Card> Cards { get; set; } = new ObservableCollection<Card>();


        [ObservableProperty]
        public PaymentData paymentData = new PaymentData();

        [ObservableProperty]
        public bool feesContainerVisible;

        [ObservableProperty]
        public bool juridicalRole;

        /// <summary>
        /// Fee percentages shown in the commission popups and applied by
        /// CalculateFeeAndChangeAmount. These defaults stay unless the juridical fee request
        /// returns data.
        /// </summary>
        [ObservableProperty]
        public string feeMoldova = "0.50";

        [ObservableProperty]
        public string feeOtherCountry = "2.20";

        /// <summary>
        /// Set by IsCardPaymentProhibited. Together with MiaPayVisible, it decides whether the
        /// empty page is shown.
        /// </summary>
        [ObservableProperty]
        public bool cardPaymentProhibited;

        [ObservableProperty]
        public bool miaPaymentEnabled;

        [ObservableProperty]
        public bool showEmptyPage;

        [ObservableProperty]
        public bool googlePayVisible;

        [ObservableProperty]
        public bool applePayVisible;

        [ObservableProperty]
        public bool miaPayVisible;

        [ObservableProperty]
        public ObservableCollection<CardSelectedModel> cardTypes = new ObservableCollection<CardSelectedModel>();

        /// <summary>
        /// The card type picked in the bottom sheet. It starts as the MD entry, matching the
        /// checked icon given to that entry in the constructor.
        /// </summary>
        private CardSelectedModel modelSelected;

        /// <summary>
        /// Marks that the bottom sheet was opened from the wallet button, so ConfirmSelectedCard
        /// pays by wallet instead of adding a card. It is cleared after the wallet payment starts.
        /// </summary>
        private bool IsSelectedGoogleAppleMethodToPay = false;

        /// <summary>
        /// Set by the view to show and hide the card-type sheet. The commands invoke them directly,
        /// so they must be assigned before those commands run.
        /// </summary>
        public Action OpenCardTypeBottomSheet;
        public Action CloseCardTypeBottomSheet;

        public PaymentProcessMainViewModel(IConfiguration config, INavigationService navigationService)
        {
            _config = config;
            _navigationService = navigationService;

            // The card fetch is started without awaiting it, so construction finishes before the
            // saved cards arrive.
            _ = Task.Run(async () => await FetchPaymentProviderModels()).ConfigureAwait(true);


            GooglePayVisible = true;

            CardTypes.Clear();

            // The theme is read once here, so the checkbox icons chosen below match the theme
            // current at construction; SelectCardType reads it again on every selection.
            bool theme = Application.Current.RequestedTheme == AppTheme.Dark;


            CardSelectedModel cardSelectedMDModel = new CardSelectedModel();
            cardSelectedMDModel.Title = Translations.AddNewCardMD;
            cardSelectedMDModel.Description = Translations.BancComission;
            cardSelectedMDModel.IsMDCard = true;
            cardSelectedMDModel.IsLastIndex = false;
            cardSelectedMDModel.ImgSource = theme ? "checkbox_checked_black.png" : "checkbox_checked_white.png";
            CardSelectedModel cardSelected3DSModel = new CardSelectedModel();
            cardSelected3DSModel.Title = Translations.AddNewCardInternational;
            cardSelected3DSModel.Description = Translations.BancComission;
            cardSelected3DSModel.IsMDCard = false;
            cardSelected3DSModel.IsLastIndex = true;
            cardSelected3DSModel.ImgSource = theme ? "checkbox_empty_black.png" : "checkbox_empty_white.png";

            modelSelected = cardSelectedMDModel;

            CardTypes.Add(cardSelectedMDModel);
            CardTypes.Add(cardSelected3DSModel);
        }

        /// <summary>
        /// Receives navigation parameters. Only "PaymentData" is read; without it the default empty
        /// PaymentData is kept.
        /// </summary>
        public async void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.ContainsKey("PaymentData"))
            {
                PaymentData = (PaymentData)query["PaymentData"];
            }

            bool juridicalRole = false;

            // Every "CustomerType" property is checked and the last one wins. A value of "1" means
            // not juridical, and any other value means juridical. With no such property the payer
            // stays non-juridical.
            PaymentData.Properties.ForEach(prop =>
            {
                if (prop.Type == "CustomerType")
                {
                    juridicalRole = prop.Value == "1" ? false : true;
                }
            });

            JuridicalRole = juridicalRole;

            // The fee container is shown only for juridical payers, and that visibility later
            // selects the fee-confirming paths in GoogleApplePay and ItemSelected.
            FeesContainerVisible = juridicalRole;

            if (juridicalRole)
            {
                var response = await _serviceForms.GetJuridicalInfoFees();
                if (response != null && response.data != null)
                {
                    FeeMoldova = ParsersUtils.FormatDouble(response.data.RepublicOfMoldova);
                    FeeOtherCountry = ParsersUtils.FormatDouble(response.data.AnotherCountry);
                }
                else
                {
                    FeeMoldova = "0.50";
                    FeeOtherCountry = "2.20";
                }
            }
        }

        /// <summary>
        /// Must run after ApplyQueryAttributes, because the legal-entity rule and the MIA rule both
        /// read JuridicalRole. A card ban hides both wallet buttons.
        /// </summary>
        public async Task IsCardPaymentProhibited()
        {
            var response = await _serviceForms.GetServiceDetails(PaymentData.Service.ServiceID);

            if (response.data != null)
            {
                if (response.data.ProhibitCardPayment)
                {
                    CardPaymentProhibited = true;
                    GooglePayVisible = false;
                    ApplePayVisible = false;
                }

                if (response.data.ProhibitCardPaymentForLegalEntities && JuridicalRole)
                {
                    CardPaymentProhibited = true;
                    GooglePayVisible = false;
                    ApplePayVisible = false;
                }
            }

            var invoiceDetail = await _invoicesServices.GetInvoiceDetails(PaymentData.InvoiceId!);

            // MIA is offered only when the invoice has exactly one line, the payer is not
            // juridical and the service enables instant payment. For example, a two-line invoice
            // never shows MIA.
            if(invoiceDetail != null && invoiceDetail.data != null && invoiceDetail.data.Lines.Count == 1 && !JuridicalRole)
            {
                if(response.data != null && response.data.EnableInstantPayment)
                {
                    MiaPayVisible = true;
                }
            }

            // The empty page appears only when cards are banned and MIA is not offered, which
            // leaves no method to pay with.
            if (!MiaPayVisible && CardPaymentProhibited)
            {
                ShowEmptyPage = true;
            }
        }

        /// <summary>
        /// Loads the saved cards and adds those with a non-empty number to Cards. The adds happen
        /// on the main thread because this runs from Task.Run.
        /// </summary>
        private async Task FetchPaymentProviderModels()
        {
            IsBusy = true;
            var result = await _service.GetCards();
            IsBusy = false;

            if (result is not null && result.data is not null)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    foreach (var card in result.data)
                    {
                        if (card.CardNumber != null && card.CardNumber != "")
                        {
                            var c = new Card()
                            {
                                Id = card.Id,
                                Idnp = card.Idnp,
                                CardId = card.CardId,
                                CardNumber = card.CardNumber.Substring(Math.Max(0, card.CardNumber.Length - 2)),
                                CardType = card.CardType,
                                CreatedAt = card.CreatedAt,
                                Icon = GetCardImage(card.CardType),
                                IsMDCard = card.IsMDCard,
                            };
                            Cards.Add(c);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Maps a card brand to a bundled image; any brand not listed falls back to default.png.
        /// </summary>
        public FileImageSource GetCardImage(CardType cardType)
        {
            string icon;

            switch (cardType)
            {
                case CardType.Visa:
                    icon = "visa.png";
                    break;
                case CardType.Mastercard:
                    icon = "mastercard.png";
                    break;
                case CardType.AmericanExpress:
                    icon = "americanexpress.png";
                    break;
                case CardType.Discover:
                    icon = "discover.png";
                    break;
                default:
                    icon = "default.png";
                    break;
            }

            return (FileImageSource)FileImageSource.FromFile(icon);
        }

        [RelayCommand]
        public async Task Back()
        {
            await _navigationService.GoBackAsync(1);
        }

        [RelayCommand]
        public async Task BackToDashboard()
        {
            await _navigationService.GoToAsync("//DashboardPage");
        }

        /// <summary>
        /// For juridical payers it first opens the card-type sheet so the fee can be chosen.
        /// ConfirmSelectedCard then finishes the wallet payment. Other payers go straight to the
        /// wallet payment.
        /// </summary>
        [RelayCommand]
        public void GoogleApplePay()
        {
            RunIsBusyTask(() =>
            {
               
                if (FeesContainerVisible)
                {
                    IsSelectedGoogleAppleMethodToPay = true;
                    OpenCardTypeBottomSheet();
                }
                else
                {
                    GooglePayment();    
                }
            });

        }

        /// <summary>
        /// Requests a wallet payment URL, then opens it with WebAuthenticator until the configured
        /// callback URL is reached. Only after that returns does it move on to the status page with
        /// the transaction ID.
        /// </summary>
        private async Task GooglePayment()
        {
            IsBusy = true;
            var result = await _service.WalletPayment(PaymentData);
            IsBusy = false;

            if (result is not null && result.data is not null)
            {
                var urlPayment = result.data.PaymentUrl;
                // Set before authentication, so later pages receiving PaymentData can tell a
                // wallet payment apart.
                PaymentData.IsAppleGooglePay = true;

                try
                {
                    WebAuthenticatorResult r = await WebAuthenticator.AuthenticateAsync(new WebAuthenticatorOptions()
                    {
                        Url = new Uri(urlPayment),
                        CallbackUrl = new Uri(_config["ZalreviaPaymentCallbackUrl"])
                    });

                    PostStatus(result.data.TransactionID);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Clears every page above the root of the Shell stack, counting down from the top and
        /// stopping before index 0. It then opens InvoiceDetailsPage, so Back from there returns to
        /// the root. The saveCard flag is false because wallet payments store no card.
        /// </summary>
        public async Task PostStatus(string transId)
        {
            Dictionary<string, object> keyValuePairs = new Dictionary<string, object>
            {
                { "paymentData", PaymentData },
                { "transactionId", transId },
                { "saveCard", false }
            };

            var totalPages = Shell.Current.Navigation.NavigationStack.ToArray();
            for (int i = totalPages.Length - 1; i > 0; i--)
            {
                Shell.Current.Navigation.RemovePage(totalPages[i]);
            }

            await _navigationService.GoToAsync("InvoiceDetailsPage", keyValuePairs);
        }

        /// <summary>
        /// Juridical payers must confirm the commission for the card's origin. That fee is added to
        /// the amount before the one-click payment, and declining returns without paying. Other
        /// payers pay straight away.
        /// </summary>
        [RelayCommand]
        public async Task ItemSelected(Card model)
        {
            if (FeesContainerVisible)
            {
                bool result = false;

                if (model.IsMDCard)
                {
                    result = await _navigationService.OpenSimpleConfirmationPopupAsync($"{Translations.ComissionMessageFirstPart} {FeeMoldova}% {Translations.ComissionMessageMDPart}\n" + Translations.DoContinueAsk, Translations.Yes, Translations.No);
                    if (result)
                    {
                        CalculateFeeAndChangeAmount(FeeMoldova);
                    }
                }
                else
                {
                    result = await _navigationService.OpenSimpleConfirmationPopupAsync($"{Translations.ComissionMessageFirstPart} {FeeOtherCountry}% {Translations.ComissionMessageInternationalPart}\n" + Translations.DoContinueAsk, Translations.Yes, Translations.No);
                    if (result)
                    {
                        CalculateFeeAndChangeAmount(FeeOtherCountry);
                    }
                }

                if (!result)
                {
                    return;
                }

                await ProcessWithCard(model.CardId);
            }
            else
            {
                await ProcessWithCard(model.CardId);
            }
        }

        /// <summary>
        /// Requests a one-click payment for a saved card and opens its URL in the web view. When
        /// the response has no data, an error popup is shown on the main thread.
        /// </summary>
        private async Task ProcessWithCard(string cardId)
        {
            IsBusy = true;
            var result = await _service.OneClickPayment(PaymentData, cardId);
            IsBusy = false;

            if (result is not null && result.data is not null)
            {
                var urlPayment = result.data.PaymentUrl;

                await _navigationService.GoToAsync("WebViewPage", new Dictionary<string, object>
                {
                    ["link"] = urlPayment,
                    ["title"] = "",
                    ["transactionId"] = result.data.TransactionID,
                    ["paymentData"] = PaymentData,
                    ["saveCard"] = true
                });
            }
            else
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await _navigationService.OpenInformationPopupAsync(Translations.SomethingWrong, Translations.TryAnotherPayMethod, "OK");
                });
            }
        }

        /// <summary>
        /// Closes the sheet and then either finishes a wallet payment with the selected type's fee
        /// or adds a new card of that type, depending on which button opened the sheet.
        /// </summary>
        [RelayCommand]
        public void ConfirmSelectedCard()
        {
            CloseCardTypeBottomSheet();

            if (IsSelectedGoogleAppleMethodToPay)
            {
                CalculateFeeAndChangeAmount(modelSelected.IsMDCard ? FeeMoldova : FeeOtherCountry);
                GooglePayment();
                IsSelectedGoogleAppleMethodToPay = false;
            }
            else
            {
                AddNewCard(modelSelected.IsMDCard);
            }
        }

        /// <summary>
        /// The two direct new-card commands add their fixed fee to the amount before requesting the
        /// save-card payment.
        /// </summary>
        [RelayCommand]
        public void NewMDCardSelected()
        {
            CalculateFeeAndChangeAmount(FeeMoldova);
            AddNewCard(true);
        }

        [RelayCommand]
        public void NewCardSelected()
        {
            CalculateFeeAndChangeAmount(FeeOtherCountry);
            AddNewCard(false);
        }

        [RelayCommand]
        public void NewCardSimpleSelected()
        {
            OpenCardTypeBottomSheet();
        }

        /// <summary>
        /// Selection is matched by Title, so every entry with the same title as the chosen one gets
        /// the checked icon and all others get the empty one.
        /// </summary>
        [RelayCommand]
        public void SelectCardType(CardSelectedModel model)
        {
            bool theme = Application.Current.RequestedTheme == AppTheme.Dark;

            modelSelected = model;

            foreach (var cardType in CardTypes)
            {
                if(cardType.Title == model.Title)
                {
                    cardType.ImgSource = theme ? "checkbox_checked_black.png" : "checkbox_checked_white.png";
                }
                else
                {
                    cardType.ImgSource = theme ? "checkbox_empty_black.png" : "checkbox_empty_white.png";
                }
            }
        }
        /// <summary>
        /// Requests a payment that also saves a new card, MD or international, and opens the
        /// returned URL in the web view. When the response has no data, nothing happens.
        /// </summary>
        private async Task AddNewCard(bool isMD)
        {
            IsBusy = true;
            var result = await _service.SaveCardPayment(PaymentData, isMD);
            IsBusy = false;

            if (result is not null && result.data is not null)
            {
                var urlPayment = result.data.PaymentUrl;

                await _navigationService.GoToAsync("WebViewPage", new Dictionary<string, object>
                {
                    ["link"] = urlPayment,
                    ["title"] = "",
                    ["transactionId"] = result.data.TransactionID,
                    ["paymentData"] = PaymentData,
                    ["saveCard"] = true
                });
            }
        }

        /// <summary>
        /// Scales the base amount by (100 + fee) percent and then adds 1.2. For example, a base of
        /// "100" and a fee of "0.50" give 100 × 100.5 / 100 = 100.5, plus 1.2 is 101.7. This result
        /// replaces both Amount and AmountWithBankFee. Each call starts again from
        /// SimpleBaseAmount, so repeated calls do not stack.
        /// </summary>
        private void CalculateFeeAndChangeAmount(string fee)
        {
            double baseAmount = (double)ParsersUtils.ParseStringDecimal(PaymentData.SimpleBaseAmount);
            double feeConverted = (double)ParsersUtils.ParseStringDecimal(fee) + 100;
            double res = baseAmount * feeConverted / 100;

            res += 1.2;

            PaymentData.AmountWithBankFee = ParsersUtils.FormatDouble(res);
            PaymentData.Amount = ParsersUtils.FormatDouble(res);
        }

        #region Mia

        /// <summary>
        /// Fetches a MIA link for the order key and opens the returned QrAsText in the web view.
        /// The invoice ID is passed as the transaction ID, and usingMia tells the web view this is
        /// a MIA payment.
        /// </summary>
        [RelayCommand]
        private async Task PayWithMia()
        {
            IsBusy = true;
            var res = await _serviceForms.GetMiaPaymentLink(PaymentData.OrderKey);
            IsBusy = false;

            if (res is not null && res.data is not null)
            {
                var urlPayment = res.data.QrAsText;

                await _navigationService.GoToAsync("WebViewPage", new Dictionary<string, object>
                {
                    ["link"] = urlPayment,
                    ["title"] = "MIA Payment",
                    ["transactionId"] = PaymentData.InvoiceId,
                    ["paymentData"] = PaymentData,
                    ["saveCard"] = false,
                    ["usingMia"] = true
                });
            }
        }
        #endregion


    }
}
