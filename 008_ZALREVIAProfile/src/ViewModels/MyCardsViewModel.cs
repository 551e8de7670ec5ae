/*
 * Manages the user's saved payment cards: it lists them, deletes one after confirmation, and
 * starts the add-card flow. To add a card, the user picks a card type in a bottom sheet. The
 * server returns a payment URL and a transaction id, and the id is stored before the app navigates
 * to WebViewPage. When the page receives the return_from_callback query, GetStatus checks that
 * stored transaction and reloads the list on success. The view must assign the two bottom-sheet
 * actions, and the same instance must keep transactionId between leaving for the web view and
 * coming back.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Models;
using ZALREVIA.Profile.Models;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.ViewModels;


namespace ZALREVIA.Profile.ViewModels
{
    public partial class MyCardsViewModel : BaseViewModel , IQueryAttributable
    {
        [ObservableProperty]
        public ObservableCollection<MyCardsModel> myCardsList = new();
        [ObservableProperty]
        private bool showCardsList;
        [ObservableProperty]
        private bool showEmptyLabel;
        [ObservableProperty]
        public bool isRequestOngoing;
        private readonly INavigationService _navigationService;
        MyCardsAPIService _service = new();
        [ObservableProperty]
        public ObservableCollection<CardSelectedModel> cards = new();
        CardSelectedModel modelSelected;
        /// <summary>
        /// Set by CallRequestToAddNewCard and read by GetStatus after the web view returns; it is
        /// cleared only after a successful status check.
        /// </summary>
        string transactionId;
        /// <summary>
        /// Invoked directly by AddNewCard and ConfirmSelectedCard, so the view must assign them
        /// before those commands run.
        /// </summary>
        public Action OpenCardTypeBottomSheet;
        public Action CloseCardTypeBottomSheet;
        [ObservableProperty]
        public string feeMoldova = "0.50";
        [ObservableProperty]
        public string feeOtherCountry = "2.20";
        public MyCardsViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        /// <summary>
        /// A return_from_callback value of true checks the pending add-card transaction. A value of
        /// false, or a missing key, just reloads the card list.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.ContainsKey("return_from_callback"))
            {
                if ((bool)query["return_from_callback"])
                {
                    GetStatus();

                }
                else
                    GetMyCards();
            }
            else
                GetMyCards();
        }

        /// <summary>
        /// Rebuilds the two card-type options on each appearance with the MD option checked, so the
        /// selection resets to MD whenever the page shows.
        /// </summary>
        public void OnAppearing()
        {
            Cards.Clear();
            bool isLightMode = Application.Current.RequestedTheme == AppTheme.Light;
            //MD Cards 
            CardSelectedModel cardMD = new CardSelectedModel();
            cardMD.Title = ZALREVIA.Shared.Resources.Translations.Translations.AddNewCardMD;
            cardMD.Description = ZALREVIA.Shared.Resources.Translations.Translations.BancComission;
            cardMD.IsMDCard = true;
            cardMD.IsLastIndex = false;
            cardMD.ImgSource = isLightMode ? "checkbox_checked_black.png" : "checkbox_checked_white.png";

            CardSelectedModel cardInternational = new CardSelectedModel();
            cardInternational.Title = ZALREVIA.Shared.Resources.Translations.Translations.AddNewCardInternational;
            cardInternational.Description = ZALREVIA.Shared.Resources.Translations.Translations.BancComission;
            cardInternational.IsMDCard = false;
            cardInternational.IsLastIndex = true;
            cardInternational.ImgSource =  isLightMode ? "checkbox_empty_black.png" : "checkbox_empty_white.png";
            //End MD Cards
            modelSelected = cardMD;
            Cards.Add(cardMD);
            Cards.Add(cardInternational);
        }

        async Task GetMyCards()
        {
            ShowEmptyLabel = false;
            IsRequestOngoing = true;
            MyCardsList.Clear();
            RequestResult<List<MyCardsModel>> response = await _service.GetMyCards();

            // Entries with a null or empty CardNumber are skipped, so a response with only such
            // entries still shows the empty label.
            if (response is not null && response.data is not null)
            {
                foreach (var item in response.data)
                {
                    if (!string.IsNullOrEmpty(item.CardNumber) )
                    {
                        MyCardsList.Add(item);
                    }
                }
                if(MyCardsList.Count == 0)
                {
                    ShowEmptyLabel = true;
                }
            }
            else
            {
                //no data related
                ShowEmptyLabel = true;
            }

            IsRequestOngoing = false;
        }

        async void GetStatus()
        {
            IsRequestOngoing = true;
            {
                RequestResult<bool> response = await _service.CheckStatus(transactionId);
                // On success, the reload clears IsRequestOngoing itself. On failure, the flag is
                // cleared here and the list is left unchanged.
                if (response is not null && response.data)
                {
                    transactionId = null;
                    // A half-second pause comes before the list is reloaded after a confirmed
                    // status.
                    await Task.Delay(500);
                    GetMyCards();
                }
                else
                {
                    IsRequestOngoing = false;
                }
            }
        }

        [RelayCommand]
        public async Task RemoveCard(MyCardsModel model)
        {
            // The busy flag and the delete request run only when the user confirms; declining
            // leaves everything unchanged.
            if (await _navigationService.OpenSimpleConfirmationPopupAsync(ZALREVIA.Shared.Resources.Translations.Translations.DeleteCard, ZALREVIA.Shared.Resources.Translations.Translations.Yes, ZALREVIA.Shared.Resources.Translations.Translations.No, true, "", true))
            {
                IsRequestOngoing = true;
                // Both the card id and the card number are sent to the delete endpoint.
                RequestResult<bool> response = await _service.DeleteCard(model.CardId, model.CardNumber);

                if (response is not null && response.data)
                {
                    GetMyCards();
                }
                else
                {
                    IsRequestOngoing = false;
                }
            }
        }

        [RelayCommand]
        public void AddNewCard()
        {
            OpenCardTypeBottomSheet.Invoke();            
        }
        [RelayCommand]
        public void ConfirmSelectedCard()
        {
            CloseCardTypeBottomSheet.Invoke();
            CallRequestToAddNewCard();
        }
        [RelayCommand]
        public void SelectCardType(CardSelectedModel model)
        {
            bool isLightMode = Application.Current.RequestedTheme == AppTheme.Light;
            modelSelected = model;
            // The checked icon is matched by Title, so the icons depend on the two option titles
            // being distinct.
            foreach(var card in Cards)
            {
                if(card.Title == model.Title)
                {
                    card.ImgSource = isLightMode ? "checkbox_checked_black.png" : "checkbox_checked_white.png"; 
                }
                else
                {
                    card.ImgSource = isLightMode ? "checkbox_empty_black.png" : "checkbox_empty_white.png";
                }
            }
        }
        private async void CallRequestToAddNewCard()
        {
            IsRequestOngoing = true;
            // The card type defaults to MD. The user's choice from the bottom sheet applies only
            // when the selected_role_juridical preference is true.
            bool isMD = true;
            if (Preferences.Get("selected_role_juridical", false))
            {
                isMD = modelSelected.IsMDCard;
            }
            //get link from server
            RequestResult<AddCardResponse> response = await _service.AddNewCards(isMD);
            if (response is not null && response.data is not null)
            {
                IsRequestOngoing = false;
                string link = response.data.PaymentUrl;
                // Stored before navigating so that GetStatus can check this transaction when the
                // web view returns with return_from_callback.
                transactionId = response.data.TransactionID;
                // The web view gets the payment URL, a localized title, the transaction id and two
                // flags marking this as a card-saving, add-card session.
                await _navigationService.GoToAsync("WebViewPage", new Dictionary<string, object>
                {
                    ["link"] = link,
                    ["title"] = ZALREVIA.Shared.Resources.Translations.Translations.AddNewCard,
                    ["transactionId"] = response.data.TransactionID,
                    ["saveCard"] = true,
                    ["addNewCard"] = true,
                }, true);
            }
            else
            {
                IsRequestOngoing = false;
            }
        }
        [RelayCommand]
        public async Task Close()
        {
            await _navigationService.GoBackAsync(1, true);
        }
    }
}
