using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Enums;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.MyData.Src.Views;

/// <summary>
/// A list screen whose records belong to a period: the last year, the last 3 years, or a period
/// of the citizen's choosing set in the custom filter and applied with its button.
/// </summary>
public abstract partial class MyDataPeriodListViewModel<T> : MyDataListViewModel<T>
{
    [ObservableProperty] private DateFilterType? currentFilter = DateFilterType.FirstFilter;
    [ObservableProperty] private bool customFilterClicked;
    [ObservableProperty] private bool applyButtonClickable;
    [ObservableProperty] private DateTime? from = DateTime.Today.AddYears(-1);
    [ObservableProperty] private DateTime? to = DateTime.Today;

    protected bool IsCustomPeriod => CurrentFilter == DateFilterType.Custom;

    protected MyDataPeriodListViewModel(INavigationService navigationService, string detailsRoute) : base(navigationService, detailsRoute)
    {
    }

    partial void OnFromChanged(DateTime? value) => UpdateApplyClickable();
    partial void OnToChanged(DateTime? value) => UpdateApplyClickable();

    protected virtual void UpdateApplyClickable() => ApplyButtonClickable = From <= To;

    [RelayCommand]
    private async Task SelectRangeFilterClicked(DateFilterType type)
    {
        CurrentFilter = type;
        CustomFilterClicked = type == DateFilterType.Custom;
        if (CustomFilterClicked)
            return;
        From = DateTime.Today.AddYears(type == DateFilterType.SecondFilter ? -3 : -1);
        To = DateTime.Today;
        await Load(false);
    }

    [RelayCommand]
    private async Task ApplyOtherFilters()
    {
        CustomFilterClicked = false;
        await Load(false);
    }
}
