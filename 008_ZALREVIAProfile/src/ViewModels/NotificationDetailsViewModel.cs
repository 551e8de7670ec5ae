/*
 * Shows one notification message, fetched by the id passed in navigation, and offers commands to
 * mark it unread, delete it, toggle an actions panel or close. ApplyQueryAttributes loads the
 * details and switches the loading, details and no-results flags. If the query also carries Read
 * set to false, it marks the message read on the server and publishes an (id, true) tuple through
 * EventAggregator. Marking unread publishes (id, false). A confirmed deletion goes back with the
 * id and a removed flag. The page assigns ShowSnackMessage, which must be set before a failed load
 * because it is invoked directly.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models.API.Notifications;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.ViewModels;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls;
using System.Collections.Generic;


namespace ZALREVIA.Profile.ViewModels;


    
    
public partial class NotificationDetailsViewModel : BaseViewModel, IQueryAttributable
{
    #region Variables

    private readonly INavigationService _navigationService;
    
    [ObservableProperty] private ProfileMessageDetails message;

    [ObservableProperty] private bool actionsOpen;
    [ObservableProperty] private bool isLoadingDetails;
    [ObservableProperty] private bool showNoResults;
    [ObservableProperty] private bool showDetails;
    /// <summary>
    /// Holds the result of the last mark-read call.
    /// </summary>
    bool _isRead = false;
    LocalizationResourceManager.Maui.ILocalizationResourceManager? _localizationResourceManager;

    string messageId;
    private NotificationMessageAPIService _service = new NotificationMessageAPIService();
    public Action ScrollToBottom;
    public Action<bool, string> ShowSnackMessage;


    #endregion

    public NotificationDetailsViewModel(INavigationService navigationService, LocalizationResourceManager.Maui.ILocalizationResourceManager localizationResourceManager)
    {
        this._navigationService = navigationService;
        _localizationResourceManager = localizationResourceManager;
    }

    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("MessageId"))
        {
            // The cast requires a string value; any other type throws InvalidCastException.
            messageId = (string)query["MessageId"];
            IsLoadingDetails = true;
            ShowDetails = false;
            var response = await _service.GetMessageDetails(messageId);
            // Cleared whether or not the load succeeded.
            IsLoadingDetails = false;
            if (response != null && response.data != null)
            {
                Message = response.data;
                ShowDetails = true;

            }
            else
            {
                ShowNoResults = true;
                ShowSnackMessage.Invoke(false, Translations.BankAccountUpdateFailed);
            }
            
            // nameof(Message.Read) yields the key "Read". A missing key skips this step. It uses
            // only messageId, so it runs even when the details failed to load.
            if (query.ContainsKey(nameof(Message.Read)) && !(bool)query[nameof(Message.Read)])
            {
                _isRead = await _service.UpdateReadedMessage(messageId);
                if (_isRead)
                {
                    // Listeners match the message by the id in the tuple; true means read.
                    EventAggregator.Publish(new Tuple<string, bool>(messageId, _isRead));
                }
            };
        }

    }

    #region Action Methods

    [RelayCommand]
    public void MarkUnReadMessage()
    {
        // The command returns before the server call finishes; the inbox hears of it once the
        // server confirms.
        string id = Message.MessageId.ToString();
        Task.Run(async () =>
        {
            // Passing false sets the message back to unread on the server.
            if (await _service.UpdateReadedMessage(id, false))
                EventAggregator.Publish(new Tuple<string, bool>(id, false));
        });
    }

    [RelayCommand]
    public async Task RemoveMessage()
    {
        string id = Message.MessageId.ToString();

        // Nothing is deleted unless the user confirms, and a failed delete leaves the page open.
        if (await _navigationService.OpenSimpleConfirmationPopupAsync(Translations.DeletePopupTitleNotification, Translations.Yes, Translations.No, true))
        {
            bool isDeleted = await _service.DeleteMessage(id);
            if (isDeleted)
            {
                Logg.Log("Result from result: " + (isDeleted).ToString());
                // These keys are "messageId" and "removed", not the "MessageId" key read on entry;
                // the receiving page must use these exact names.
                await _navigationService.GoBackAsync(new Dictionary<string, object> { { "messageId", id }, { "removed", true } }, 1);
            }
        }
    }

    [RelayCommand]
    public void OpenActions()
    {
        ActionsOpen = !ActionsOpen;
    }



    [RelayCommand]
    public async Task Close()
    {
        // The panel is collapsed before going back one page.
        ActionsOpen = false;
        await _navigationService.GoBackAsync(1);
    }
    #endregion
}
