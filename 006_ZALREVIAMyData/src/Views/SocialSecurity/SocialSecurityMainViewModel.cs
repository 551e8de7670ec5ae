/*
 * Loads social-security transactions for a date range and shows contribution totals per employer
 * and overall, with a filter page for a custom range and a subset of employers. Load fetches the
 * records for From to To, rebuilds the employer checklist from the employers present, and calls
 * Show, which keeps only the records of checked employers. The period buttons reset the range and
 * reload at once. The custom choice only opens the filter page, whose apply button reloads with
 * the chosen range and employers. Tapping a record or a dropdown entry navigates to another page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.ApiServices;
using ZALREVIA.MyData.Src.Models.SocialSecurity;
using ZALREVIA.Payments.Enums;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.MyData.Src.Views.SocialSecurity;

/// <summary>
/// The contributions of one employer in the shown period.
/// </summary>
public class EmployerContributions
{
    public EmployerModel Employer { get; set; }
    /// <summary>
    /// Already formatted by Show, with " MDL" appended.
    /// </summary>
    public string Total { get; set; }
    public List<SocialSecurityTransactionModel> Records { get; set; }
}

/// <summary>
/// Social-security contributions per employer for the last year, the last 3 years or a chosen
/// period, optionally narrowed to some employers; a record opens on its details page.
/// </summary>
public partial class SocialSecurityMainViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;
    private readonly SocialSecurityApi _service = new();
    /// <summary>
    /// Every fetched record of the period, unfiltered. Show filters it on each call, and while it
    /// is empty OnAppearing fetches.
    /// </summary>
    private List<SocialSecurityTransactionModel> _records = new();

    [ObservableProperty] private DateFilterType? currentFilter = DateFilterType.FirstFilter;
    [ObservableProperty] private bool isRefreshing;
    [ObservableProperty] private bool showAdvancedFilterPage;
    [ObservableProperty] private string lastUpdated = "-";
    [ObservableProperty] private bool showEmptyListPlaceholder;
    [ObservableProperty] private string totalContributions = "-";
    [ObservableProperty] private List<EmployerContributions> displayedEmployers = new();
    [ObservableProperty] private List<string> dropdownItems = new() { Translations.PensionCalculator };
    /// <summary>
    /// True while every employer row is checked. While it is true, the next load checks every
    /// employer again.
    /// </summary>
    [ObservableProperty] private bool isAllCompaniesChecked = true;
    [ObservableProperty] private bool showRadioButtons;
    [ObservableProperty] private List<EmployerModelPreview> employerModelPreviews = new();
    [ObservableProperty] private bool applyButtonClickable;

    /// <summary>
    /// These are plain properties, not observable ones, so changing them raises no event and
    /// callers recompute ApplyButtonClickable themselves.
    /// </summary>
    public DateTime From { get; set; } = DateTime.Today.AddYears(-1);
    public DateTime To { get; set; } = DateTime.Today;

    public SocialSecurityMainViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public async Task OnAppearing()
    {
        if (_records.Count == 0)
            await Load(false);
    }

    private async Task Load(bool forceUpdate)
    {
        // A pull-to-refresh shows its own spinner, so the busy indicator is used only for other
        // loads.
        IsBusy = !IsRefreshing;
        var result = await _service.GetSocialSecurityTransactions(From, To, forceUpdate);
        // When the fetch fails, the previous records, date and checklist stay, and Show displays
        // them again.
        if (result?.Data != null)
        {
            _records = result.Data;
            LastUpdated = result.UpdatedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
            var employers = _records.Select(r => new EmployerModel(r.EmployerCode, r.EmployerName)).Distinct(new EmployerModelComparer()).ToList();
            // Codes that were unchecked are remembered, so they stay unchecked after a reload, and
            // employers new to the period start checked. Example: with A unchecked and B checked,
            // a reload that returns A, B and C checks B and C only.
            var kept = EmployerModelPreviews.Where(p => !p.IsChecked).Select(p => p.EmployerModel.Code).ToList();
            EmployerModelPreviews = employers.Select(e => new EmployerModelPreview(e, IsAllCompaniesChecked || !kept.Contains(e.Code))).ToList();
            // The employer choice is offered only when there are two or more employers.
            ShowRadioButtons = employers.Count > 1;
        }
        Show();
        IsBusy = false;
        IsRefreshing = false;
    }

    /// <summary>
    /// Shows the records of the checked employers, grouped by employer.
    /// </summary>
    private void Show()
    {
        // Only records of checked employers are shown. With no preview rows, nothing is shown and
        // the placeholder appears.
        var chosen = EmployerModelPreviews.Where(p => p.IsChecked).Select(p => p.EmployerModel.Code).ToHashSet();
        var shown = _records.Where(r => chosen.Contains(r.EmployerCode)).ToList();
        // Example: records A 100, A 50 and B 30, all checked, give card A with FormatDecimal(150)
        // + " MDL" and card B with FormatDecimal(30) + " MDL". The card's name comes from the
        // group's first record.
        DisplayedEmployers = shown.GroupBy(r => r.EmployerCode).Select(g => new EmployerContributions
        {
            Employer = new EmployerModel(g.Key, g.First().EmployerName),
            Total = ParsersUtils.FormatDecimal(g.Sum(r => r.CalculatedContributions)) + " MDL",
            Records = g.ToList()
        }).ToList();
        // The overall total of the shown records, here FormatDecimal(180) and without the suffix
        // the cards carry.
        TotalContributions = ParsersUtils.FormatDecimal(shown.Sum(r => r.CalculatedContributions));
        ShowEmptyListPlaceholder = shown.Count == 0;
    }

    /// <summary>
    /// Custom only opens the filter page and keeps the current range and records until Apply. The
    /// other choices close the page and reload: SecondFilter spans three years back to today, and
    /// any other value one year.
    /// </summary>
    [RelayCommand]
    private async Task FilterChanged(DateFilterType type)
    {
        CurrentFilter = type;
        if (type == DateFilterType.Custom)
        {
            ShowAdvancedFilterPage = true;
            return;
        }
        ShowAdvancedFilterPage = false;
        From = DateTime.Today.AddYears(type == DateFilterType.SecondFilter ? -3 : -1);
        To = DateTime.Today;
        await Load(false);
    }

    /// <summary>
    /// Passes forceUpdate as true; every other load passes false.
    /// </summary>
    [RelayCommand]
    private async Task RefreshList() => await Load(true);

    /// <summary>
    /// Flips the all-companies flag and copies it onto every row, so unchecking it clears all rows
    /// and, when rows exist, disables Apply.
    /// </summary>
    [RelayCommand]
    private void AllCompaniesChecked()
    {
        IsAllCompaniesChecked = !IsAllCompaniesChecked;
        foreach (var preview in EmployerModelPreviews)
            preview.IsChecked = IsAllCompaniesChecked;
        UpdateApplyClickable();
    }

    /// <summary>
    /// Toggles one row. The all-companies flag follows and is true only when every row is checked.
    /// </summary>
    [RelayCommand]
    private void EmployerChecked(EmployerModelPreview preview)
    {
        preview.IsChecked = !preview.IsChecked;
        IsAllCompaniesChecked = EmployerModelPreviews.All(p => p.IsChecked);
        UpdateApplyClickable();
    }

    /// <summary>
    /// Apply needs From to be no later than To and, when employer rows exist, at least one of them
    /// checked. Example: From after To, or every row unchecked, disables it; with no rows only the
    /// dates count. It is public because the page's date handlers call it.
    /// </summary>
    public void UpdateApplyClickable()
    {
        ApplyButtonClickable = From <= To && (EmployerModelPreviews.Count == 0 || EmployerModelPreviews.Any(p => p.IsChecked));
    }

    /// <summary>
    /// Closes the filter page and reloads for From to To. The employer selection kept in the
    /// previews is applied by Show after the load.
    /// </summary>
    [RelayCommand]
    private async Task ApplyClicked()
    {
        ShowAdvancedFilterPage = false;
        await Load(false);
    }

    [RelayCommand]
    private async Task TransactionClicked(SocialSecurityTransactionModel record)
    {
        // The details page gets the tapped record itself, under the capitalised key "Model".
        await _navigationService.GoToAsync("SocialSecurityDetailsPage", new Dictionary<string, object> { { "Model", record } });
    }

    /// <summary>
    /// Only the pension calculator entry, the single item the dropdown starts with, navigates; any
    /// other text does nothing.
    /// </summary>
    [RelayCommand]
    private async Task DropdownItemSelected(string item)
    {
        if (item == Translations.PensionCalculator)
            await _navigationService.GoToAsync("PensionCalculatorPage");
    }

    [RelayCommand]
    private async Task GoBack() => await _navigationService.GoBackAsync();
}
