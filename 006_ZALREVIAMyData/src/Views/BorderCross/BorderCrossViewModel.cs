using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.ApiServices;
using ZALREVIA.MyData.Src.Models;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.MyData.Src.Views.BorderCross;

/// <summary>
/// A crossing as its card shows it: the day, the hour, the country, the plate and the occupancy.
/// </summary>
public class ItemCrossingForBorder
{
    public ItemCrossingForBorder(BorderCrossModel model)
    {
        Model = model;
    }

    public BorderCrossModel Model { get; }
    public string CrossingTime => Model.CrossingDate.ToString("dd.MM.yyyy");
    public string CrossingTimeValue => Model.CrossingDate.ToString("HH:mm");
    public string CountryValue => Model.Country;
    public string VehiclePlateValue => string.IsNullOrEmpty(Model.VehiclePlate) ? "-" : Model.VehiclePlate;
    public string OccupancyValue => Model.Occupancy;
}

/// <summary>
/// The citizen's border crossings in a period, narrowed in the custom filter to some directions
/// (all of them by default).
/// </summary>
public partial class BorderCrossViewModel : MyDataPeriodListViewModel<BorderCrossModel>
{
    private readonly BorderCrossService _service = new();
    private List<string> _directions = new();

    [ObservableProperty] private List<RadioButtonModel> radioItems = new();
    [ObservableProperty] private List<ItemCrossingForBorder> crossingList = new();

    public string TotalTitle => Translations.BorderCrossings.ToLower();
    public int TotalCrossing => CrossingList.Count;

    public BorderCrossViewModel(INavigationService navigationService) : base(navigationService, "BorderCrossDetailsPage")
    {
    }

    protected override Task<DataResult<List<BorderCrossModel>>> Fetch(bool forceUpdate) =>
        _service.GetCrossingList(From, To, IsCustomPeriod, forceUpdate);

    protected override void Loaded(List<BorderCrossModel> list)
    {
        var known = RadioItems.Select(r => r.Name).ToList();
        RadioItems = list.Select(c => c.CrossingDirection).Union(known).Distinct()
            .Select((name, code) => new RadioButtonModel(code, name, _directions.Contains(name), RadioButtonType.Checkmark)).ToList();
        CrossingList = list.Where(c => _directions.Count == 0 || _directions.Contains(c.CrossingDirection))
            .Select(c => new ItemCrossingForBorder(c)).ToList();
        ShowNoResultFound = CrossingList.Count == 0;
        OnPropertyChanged(nameof(TotalCrossing));
    }

    /// <summary>
    /// The directions ticked in the custom filter; "All" (code -1) or none shows every crossing.
    /// </summary>
    [RelayCommand]
    private void SelectedItems(List<RadioButtonModel> selected)
    {
        _directions = selected.Where(r => r.Code >= 0).Select(r => r.Name).ToList();
        UpdateApplyClickable();
    }
}
