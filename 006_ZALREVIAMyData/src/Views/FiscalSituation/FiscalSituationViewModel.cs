/*
 * Loads the fiscal situation for the years ticked in Years into YearsList and sums their debts. It
 * reloads when a year is toggled, on appearing, and fresh from the server on a pull. PayDebts
 * fetches the debt invoice, requests an MPay order over the distinct accounts owed, and records
 * each distinct economic code against that order. It opens the invoice details only if every
 * record succeeds; any failure shows a popup instead.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.ApiServices;
using ZALREVIA.MyData.Src.Components;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.MyData.Src.Views.FiscalSituation;

/// <summary>
/// The citizen's consolidated fiscal situation for up to three finished years, and the payment of
/// the tax debts: the debt invoice, its MPay order for the treasury accounts owed, the economic
/// codes added to that order, then the invoice's payment in the Payments screens.
/// </summary>
public partial class FiscalSituationViewModel : BaseViewModel
{
    private const int MaxYears = 3;
    private readonly INavigationService _navigationService;
    private readonly FiscalSituationService _service = new();

    /// <summary>
    /// If the current year is Y, the chips run from Y−3 to Y; the second argument is true for the
    /// three past years and false for Y.
    /// </summary>
    [ObservableProperty] private List<YearModel> years = Enumerable.Range(DateTime.Today.Year - MaxYears, MaxYears + 1)
        .Select(year => new YearModel(year, year < DateTime.Today.Year)).ToList();
    [ObservableProperty] private List<YearsModel> yearsList = new();
    [ObservableProperty] private string lastDateUpdateList = "-";
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(CanPayDebts))] private decimal totalDebts;
    [ObservableProperty] private bool showNoResultFound;
    [ObservableProperty] private bool isRefreshing;
    [ObservableProperty] private bool isRequestOngoing;

    public bool CanPayDebts => TotalDebts > 0;

    public FiscalSituationViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public async Task OnAppearing() => await Load(false);

    private async Task Load(bool forceUpdate)
    {
        // A pull already shows the refresh indicator, so the blocking indicator appears only for
        // loads not started by a pull.
        IsRequestOngoing = !IsRefreshing;
        // Years are requested newest first; with none ticked no request is made, and the empty
        // result shows the no-result state.
        var selected = Years.Where(y => y.IsSelected).OrderByDescending(y => y.Year).Select(y => y.Year.ToString()).ToList();
        var result = selected.Count == 0 ? null : await _service.GetConsolidateList(selected, forceUpdate);
        var situation = result?.data;
        // Years the server left null are dropped, keeping the order firstYear, secondYear,
        // thirdYear.
        YearsList = new[] { situation?.firstYear, situation?.secondYear, situation?.thirdYear }.Where(y => y != null).ToList();
        // Debts of 0, 120.50 and 30 give 150.50, which enables CanPayDebts.
        TotalDebts = YearsList.Sum(y => y.Debts);
        LastDateUpdateList = situation?.UpdatedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
        ShowNoResultFound = YearsList.Count == 0;
        IsRequestOngoing = false;
        IsRefreshing = false;
    }

    /// <summary>
    /// Adds or takes away a finished year; at most three are shown.
    /// </summary>
    [RelayCommand]
    private async Task SelectYear(YearModel year)
    {
        // Inactive years never toggle, and a fourth year cannot be added while three are ticked;
        // unticking an active year is always allowed.
        if (!year.IsActive || (!year.IsSelected && Years.Count(y => y.IsSelected) == MaxYears))
            return;
        year.IsSelected = !year.IsSelected;
        // New objects replace the list so the bound view sees the change.
        Years = Years.Select(y => new YearModel(y.Year, y.IsSelected)).ToList();
        await Load(false);
    }

    [RelayCommand]
    private async Task RefreshList() => await Load(true);

    [RelayCommand]
    private async Task PayDebts()
    {
        IsRequestOngoing = true;
        var invoice = (await _service.GetDebts())?.data;
        var debts = invoice?.Debts ?? new();
        // Each IBAN found in any obligation enters the order once.
        var accounts = debts.SelectMany(d => d.DebtRegions).SelectMany(r => r.DebtObligations).Select(o => o.Iban).Distinct().ToList();
        // With no debts no order is requested, which leads to the error popup.
        var order = debts.Count == 0 ? null : await _service.GetPreprocessDebtInvoice(accounts, invoice.MPayOrderKey);
        if (order == null || !order.IsReadyMpayField)
        {
            IsRequestOngoing = false;
            await _navigationService.OpenInformationPopupAsync(Translations.Attention, Translations.SomethingWrong);
            return;
        }
        var recorded = true;
        // The &= operator still posts every code after a failure, and recorded ends false if any
        // post failed.
        foreach (var ecoCode in debts.Select(d => d.EcoCode).Distinct())
            recorded &= await _service.PostDebtPaymentEndpoint(order.MPayOrderKeyField, ecoCode);
        IsRequestOngoing = false;
        if (!recorded)
        {
            await _navigationService.OpenInformationPopupAsync(Translations.Attention, Translations.SomethingWrong);
            return;
        }
        await _navigationService.GoToAsync("InvoiceDetailsPage", new Dictionary<string, object> { { "invoiceID", order.MPayOrderKeyField } });
    }

    [RelayCommand]
    private async Task GoBack() => await _navigationService.GoBackAsync();
}
