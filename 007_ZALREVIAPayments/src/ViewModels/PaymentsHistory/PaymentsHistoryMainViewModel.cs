/*
 * Loads a paged history of payouts and payins for a date range and search text, and backs the
 * history screen with commands and two callback hooks. Preset date filters, the custom Apply
 * button and the query text all feed the shared Filter object, and the fetches go through
 * ApplyFilters. ApplyFilters clears the lists, fetches page 1 of payouts and, for non-juridical
 * users, page 1 of payins, then reports the current tab through OnFilterApplied. The next-page
 * methods use the per-list pagination counters that ApplyFilters sets to 1. A failed or empty
 * response opens an error popup on the main thread.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Enums;
using Microsoft.Maui.ApplicationModel;
using ZALREVIA.Payments.Models;
using ZALREVIA.Shared.Networking.Models.Common;
using ZALREVIA.Payments.Models.InvoicePayment;
using ZALREVIA.Payments.Models.PaymentsHistory;
using ZALREVIA.Payments.Network;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Shared.Enums;
using ZALREVIA.Shared.Interfaces;
using System.Collections.ObjectModel;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Payments.ViewModels.PaymentsHistory;

public partial class PaymentsHistoryMainViewModel : BaseViewModel
{
    /// <summary>
    /// Service instance created here and not injected; both FetchPage branches call it with a fixed
    /// page size of 10.
    /// </summary>
    PaymentsHistoryService _paymentsHistoryService = new();
    private readonly INavigationService _navigationService;

    /// <summary>
    /// Tab remembered from the tap commands and passed to OnFilterApplied after each filter run, so
    /// the view can restore the tab the user was on.
    /// </summary>
    private PaymentHistoryTabType _currTab = PaymentHistoryTabType.Payout;

    [ObservableProperty]
    private DateFilterType currentFilter;

    [ObservableProperty]
    private PaymentHistoryFilter _filter = new PaymentHistoryFilter();

    [ObservableProperty]
    public ObservableCollection<PaymentHistoryUiModel> payoutItems = new();

    [ObservableProperty]
    public ObservableCollection<PaymentHistoryUiModel> payinItems = new();

    [ObservableProperty]
    public bool showPayoutItemsPlaceholder;

    [ObservableProperty] public bool showPayinItemsPlaceholder;

    /// <summary>
    /// Separate counters let each list page on its own: NrPages is the last page requested and
    /// TotalPages is taken from the page-1 response.
    /// </summary>
    PaginationData _payoutPaginationData = new();
    PaginationData _payinPaginationData = new();

    [ObservableProperty]
    private bool applyClickable;

    public PaymentsHistoryMainViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;

        // Runs the initial filter off the calling thread without awaiting it, so construction
        // returns before any network call finishes; view updates inside are marshalled back
        // through MainThread.
        _ = Task.Run(async () => await DateFilterClicked(CurrentFilter));
    }

    [RelayCommand]
    public async Task Back()
    {
        await _navigationService.GoBackAsync(1, true);
    }

    [RelayCommand]
    public async Task ItemSelected(PaymentHistoryUiModel model)
    {
        // Chooses the destination from typeSelected, not _currTab; the tap commands only change
        // _currTab.
        if (typeSelected == PaymentHistoryTabType.Payout)
        {
            // The payout details page gets the order key, the service id and a history flag.
            Dictionary<string, object> parameters = new()
            {
                { "invoiceID", model.OrderKey},
                { "invoiceHistory", true },
                { "invoiceServiceId", model.ServiceId }
            };

            await _navigationService.GoToAsync($"InvoiceDetailsPage", parameters);
        }
        else
        {
            // The payin details page gets the whole raw response item, kept in OriginalModel when
            // the list was built.
            Dictionary<string, object> parameters = new()
            {
                { "PayinModel", model.OriginalModel }
            };
            await _navigationService.GoToAsync($"PayinInvoiceDetailsPage", parameters);
        }

        
    }

    [RelayCommand]
    public void PayoutBorder_Tapped()
    {
        _currTab = PaymentHistoryTabType.Payout;
    }

    [RelayCommand]
    public void PayinBorder_Tapped()
    {
        _currTab = PaymentHistoryTabType.Payin;
    }

    /// <summary>
    /// Public field starting at Payout; within this class it is read by ItemSelected and never
    /// assigned.
    /// </summary>
    public PaymentHistoryTabType typeSelected = PaymentHistoryTabType.Payout;
    /// <summary>
    /// Appends one page of results for the given list; it does not clear the list, so callers clear
    /// it first for a fresh search.
    /// </summary>
    private async Task FetchPage(PaymentHistoryTabType type = PaymentHistoryTabType.Payout, int page = 1)
    {
        if (type == PaymentHistoryTabType.Payout)
        {
            var response = await _paymentsHistoryService.GetPayoutsHistory(page, 10, Filter.Query, Filter.From, Filter.To);
            if (response is not null && response.data is not null)
            {
                // Only the first page sets the total page count and decides whether the empty
                // placeholder shows, so later pages cannot hide or show it again.
                if (page == 1)
                {
                    _payoutPaginationData.TotalPages = response.data.TotalPages;
                    // The payout placeholder depends on the item count of page 1, while the payin
                    // branch below uses the server's TotalRecords.
                    ShowPayoutItemsPlaceholder = response.data.Data.Count == 0 ? true : false;
                }
                foreach (var item in response.data.Data)
                {
                    PayoutItems.Add(new()
                    {
                        Date = item.DateOfPayment,
                        Name = item.Reason,
                        Amount = item.TotalAmount,
                        DisplayAmount = ParsersUtils.FormatDecimal(item.TotalAmount),
                        PaymentId = item.PaymentID,
                        OrderKey = item.OrderKey,
                        OriginalModel = item,
                        ServiceIcon = $"https://services.example" + item.ServiceIcon.ToLower(),
                        ServiceId = item.ServiceID
                    });
                }
            }
            else
            {
                // Sets IsBusy around the popup on the UI thread, because FetchPage may run on a
                // background task started by the constructor.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    IsBusy = true;
                    await _navigationService.OpenSimpleConfirmationPopupAsync(Shared.Resources.Translations.Translations.Error,
                        Shared.Resources.Translations.Translations.Cancel, "OK", false,
                        Shared.Resources.Translations.Translations.BankAccountUpdateFailed, true);
                    IsBusy = false;
                });
            }
        }
        else
        {
            var response = await _paymentsHistoryService.GetPayinsHistory(page, 10, Filter.Query, Filter.From, Filter.To);
            if (response is not null && response.data is not null)
            {
                if (page == 1)
                {
                    _payinPaginationData.TotalPages = response.data.TotalPages;
                    // For example, a response with TotalRecords 0 shows the payin placeholder even
                    // though it has no items to add.
                    ShowPayinItemsPlaceholder = response.data.TotalRecords == 0 ? true : false;
                }
                foreach (var item in response.data.Data)
                {
                    // Only items whose Status parses to 3 are listed, and each one is marked
                    // PaymentStatus 1. int.Parse throws on a non-numeric status. Because of this
                    // filter, a page can add fewer than 10 rows, or none.
                    if(int.Parse(item.Status) == 3)
                    {
                        PayinItems.Add(new()
                        {
                            Date = item.ImportDate.ToString(),
                            Name = item.ServiceName,
                            Amount = item.Amount,
                            DisplayAmount = ParsersUtils.FormatDecimal(item.Amount),
                            PaymentId = item.PayoutID,
                            PaymentStatus = 1,
                            OrderKey = item.OrderKey,
                            OriginalModel = item,
                            ServiceIcon = $"https://services.example/images/cov19.png",
                            ServiceId = item.ServiceCode
                        });

                    }
                }

            }
            else
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    IsBusy = true;
                    await _navigationService.OpenSimpleConfirmationPopupAsync(Shared.Resources.Translations.Translations.Error,
                        Shared.Resources.Translations.Translations.Cancel, "OK", false,
                        Shared.Resources.Translations.Translations.BankAccountUpdateFailed, true);
                    IsBusy = false;
                });
            }
        }
    }

    /// <summary>
    /// For example, with TotalPages 3 after a fresh search (NrPages 1), successive calls request
    /// pages 2 and 3, and after that they do nothing.
    /// </summary>
    public async Task FetchNextPayoutPage()
    {
        if (_payoutPaginationData.NrPages < _payoutPaginationData.TotalPages)
        {
            // Pre-increment stores the new page number before the request, so the counter moves
            // forward even if the fetch fails.
            await FetchPage(PaymentHistoryTabType.Payout, ++_payoutPaginationData.NrPages);
        }
    }

    public async Task FetchNextPayinPage()
    {
        if (_payinPaginationData.NrPages < _payinPaginationData.TotalPages)
        {
            await FetchPage(PaymentHistoryTabType.Payin, ++_payinPaginationData.NrPages);
        }
    }

    /// <summary>
    /// Clears both lists and replaces only the payout counter. ApplyFilters then sets NrPages to 1
    /// on whichever counters it fetches.
    /// </summary>
    private void Reset()
    {
        PayoutItems.Clear();
        _payoutPaginationData = new();

        PayinItems.Clear();
    }

    [RelayCommand]
    public Task ApplyClicked()
    {
        CurrentFilter = DateFilterType.Custom;
        // Starts the fetch without awaiting it, so the command completes at once and the filter
        // runs in the background.
        _ = ApplyFilters();

        return Task.CompletedTask;
    }

    [ObservableProperty]
    public bool isRequestOngoing = false;

    /// <summary>
    /// Runs in a fixed order: payouts are fetched fully before payins, and IsRequestOngoing stays
    /// true for both requests.
    /// </summary>
    [RelayCommand]
    public async Task ApplyFilters()
    {
        Reset();

        IsRequestOngoing = true;

        // Page 1 is recorded before the request so that the next-page method asks for page 2.
        _payoutPaginationData.NrPages = 1;
        await FetchPage(PaymentHistoryTabType.Payout, 1);

        // Juridical users get no payin request; their payin list stays empty and only the
        // placeholder shows.
        var isJuridical = Preferences.Get("selected_role_juridical", false);
        if (!isJuridical)
        {
            _payinPaginationData.NrPages = 1;
            await FetchPage(PaymentHistoryTabType.Payin, 1);
        }
        else
        {
            ShowPayinItemsPlaceholder = true;
        }

        IsRequestOngoing = false;

        // The callback is invoked on the UI thread once both fetches have finished, with the tab
        // remembered from the last tap.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            OnFilterApplied.Invoke(_currTab);
        });
    }

    [RelayCommand]
    public void OpenHistoryFilters()
    {
    }

    public Action<PaymentHistoryTabType> OnFilterApplied;
    public Action<DateFilterType?> OnDateFilterClicked;

    [RelayCommand]
    public void FilterQueryChanged(string text)
    {
        Filter.Query = text;

        UpdateApplyClickable();
    }

    /// <summary>
    /// Records the chosen filter and runs the matching preset. Any other value, such as Custom,
    /// starts no fetch here but still notifies the view through OnDateFilterClicked.
    /// </summary>
    [RelayCommand]
    public async Task DateFilterClicked(DateFilterType type)
    {
        CurrentFilter = type;

        switch (type)
        {
            case DateFilterType.FirstFilter:

                await Last3MonthsFilterSelected();

                break;

            case DateFilterType.SecondFilter:

                await LastYearFilterSelected();

                break;
        }

        MainThread.BeginInvokeOnMainThread(() =>
        {
            OnDateFilterClicked.Invoke(type);
        });
    }

    [RelayCommand]
    public async Task LastYearFilterSelected()
    {
        // Sets a one-year window ending today at midnight, overwriting any custom dates but
        // keeping the query text.
        Filter.To = DateTime.Today;
        Filter.From = DateTime.Today.AddYears(-1);

        await ApplyFilters();
        
        UpdateApplyClickable();
    }

    [RelayCommand]
    public async Task Last3MonthsFilterSelected()
    {
        Filter.To = DateTime.Today;
        // Same flow as the yearly preset with a window of three months back; both refetch before
        // Apply's enabled state is updated.
        Filter.From = DateTime.Today.AddMonths(-3);

        await ApplyFilters();
        
        UpdateApplyClickable();
    }

    public void UpdateApplyClickable()
    {
        // Apply is enabled when there is any non-empty query or any date bound. Once a preset has
        // set both dates, it stays enabled even after the query is cleared.
        ApplyClickable = !string.IsNullOrEmpty(Filter.Query) || Filter.From.HasValue || Filter.To.HasValue;
    }
}
