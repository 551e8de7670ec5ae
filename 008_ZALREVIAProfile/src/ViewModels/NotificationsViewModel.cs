/*
 * Paging state is kept in pageNumber and lastPageLoaded. Reload resets both and empties Messages.
 * LoadMore then fetches the next page, or a single search page when there is search text, and
 * appends it. IsRequestOngoing stops two loads from running at once. SetRead applies read-state
 * changes by message id, and ApplyQueryAttributes drops a removed message from the list.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models.API.Notifications;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Profile.ViewModels;

/// <summary>
/// The inbox: the citizen's messages page by page, or those a search finds. An opened message
/// comes back marked read (or unread) through the EventAggregator, a deleted one through the
/// query of the way back.
/// </summary>
public partial class NotificationsViewModel : BaseViewModel, IQueryAttributable
{
    const int PageSize = 10;
    const string UnreadIcon = "icon_message_unread_notification.png";
    const string ReadIcon = "icon_message_read_notification.png";

    private readonly INavigationService _navigationService;
    private readonly NotificationMessageAPIService _service = new();
    /// <summary>
    /// The number of pages already loaded; 0 means nothing is loaded yet, which OnAppearing takes
    /// as the cue for a first load.
    /// </summary>
    private int pageNumber;
    private bool lastPageLoaded;

    public ObservableCollection<ProfileMessage> Messages { get; } = new();

    [ObservableProperty] private string searchText;
    [ObservableProperty] private bool isRequestOngoing;
    [ObservableProperty] private bool showNoResults;
    [ObservableProperty] private bool isRefreshing;

    public NotificationsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
        // Item1 is the message id and Item2 the new read flag; the update is posted to the main
        // thread because the messages feed the UI, whatever thread publishes it.
        EventAggregator.Subscribe<Tuple<string, bool>>(read => MainThread.BeginInvokeOnMainThread(() => SetRead(read.Item1, read.Item2)));
    }

    /// <summary>
    /// The first appearance loads the first page; coming back from a message keeps the list.
    /// </summary>
    public async Task OnAppearing()
    {
        if (pageNumber == 0)
            await Reload();
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Only a removal that carries the message's id changes the list; other query values are
        // ignored.
        if (query.TryGetValue("removed", out var removed) && removed is true && query.TryGetValue("messageId", out var id))
        {
            var message = Messages.FirstOrDefault(m => m.MessageId == (string)id);
            if (message != null)
                Messages.Remove(message);
            ShowNoResults = Messages.Count == 0;
        }
    }

    [RelayCommand]
    async Task Reload()
    {
        // Resetting both counters lets LoadMore start again from page 1.
        pageNumber = 0;
        lastPageLoaded = false;
        Messages.Clear();
        await LoadMore();
        // Cleared after the load, so the refresh spinner stays until the first page is in.
        IsRefreshing = false;
    }

    /// <summary>
    /// The next page, until a page comes back shorter than PageSize; a search shows all it finds.
    /// </summary>
    [RelayCommand]
    async Task LoadMore()
    {
        if (IsRequestOngoing || lastPageLoaded)
            return;
        IsRequestOngoing = true;
        // A search always asks for page 1, so it yields one page of at most PageSize results.
        var response = string.IsNullOrWhiteSpace(SearchText)
            ? await _service.GetMessages(pageNumber + 1, PageSize)
            : await _service.SearchMessage(SearchText, null, 1, PageSize);
        // A failed request leaves pageNumber unchanged, so the next LoadMore asks for the same
        // page again.
        if (response?.data != null)
        {
            pageNumber++;
            // For example, with PageSize 10, a page of 10 messages leaves paging open, while a
            // page of 7, or any search answer, closes it.
            lastPageLoaded = !string.IsNullOrWhiteSpace(SearchText) || response.data.Count < PageSize;
            foreach (var message in response.data)
            {
                message.IconSource = message.Read ? ReadIcon : UnreadIcon;
                Messages.Add(message);
            }
        }
        ShowNoResults = Messages.Count == 0;
        IsRequestOngoing = false;
    }

    [RelayCommand]
    async Task Search(string text)
    {
        // A null text keeps the current search.
        SearchText = text ?? SearchText;
        await Reload();
    }

    [RelayCommand]
    async Task OpenMessage(ProfileMessage message)
    {
        await _navigationService.GoToAsync("NotificationDetailsPage", new Dictionary<string, object>
        {
            ["MessageId"] = message.MessageId,
            ["Read"] = message.Read,
        }, true);
    }

    [RelayCommand]
    async Task Close()
    {
        await _navigationService.GoBackAsync(1, true);
    }

    private void SetRead(string messageId, bool read)
    {
        var message = Messages.FirstOrDefault(m => m.MessageId == messageId);
        if (message != null)
        {
            message.Read = read;
            message.IconSource = read ? ReadIcon : UnreadIcon;
        }
    }
}
