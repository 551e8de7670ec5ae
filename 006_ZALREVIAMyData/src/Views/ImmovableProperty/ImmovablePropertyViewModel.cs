/*
 * Lists the citizen's properties from the property service and republishes the base list and its
 * count under property-specific names for the page's bindings.
 */
using ZALREVIA.MyData.Src.ApiServices;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.MyData.Src.Views.ImmovableProperty;

/// <summary>
/// The real estate the citizen owns; a card opens the property's details.
/// </summary>
public partial class ImmovablePropertyViewModel : MyDataListViewModel<ImmovablePropertyModel>
{
    private readonly ImmovablePropertyService _service = new();

    public ImmovablePropertyViewModel(INavigationService navigationService) : base(navigationService, "ImmovableDetailsPage")
    {
    }

    public List<ImmovablePropertyModel> ImmovableList => Items;
    public int TotalImmovable => TotalItems;

    protected override Task<DataResult<List<ImmovablePropertyModel>>> Fetch(bool forceUpdate) => _service.GetImmovableList(forceUpdate);

    /// <summary>
    /// ImmovableList and TotalImmovable only forward Items and TotalItems, and no change notice is
    /// raised under these names, so the base calls this after each successful fetch to refresh the
    /// bindings on them; a failed fetch leaves both unchanged.
    /// </summary>
    protected override void Loaded(List<ImmovablePropertyModel> list)
    {
        OnPropertyChanged(nameof(ImmovableList));
        OnPropertyChanged(nameof(TotalImmovable));
    }
}
