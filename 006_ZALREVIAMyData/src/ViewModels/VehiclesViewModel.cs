using ZALREVIA.MyData.ApiServices;
using ZALREVIA.MyData.Models.Api;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.MyData.Src.Views;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.MyData.Src.ViewModels.Vehicles;

/// <summary>
/// The vehicles registered to the citizen; one opens with its registration, insurance and
/// technical inspection.
/// </summary>
public partial class VehiclesViewModel : MyDataListViewModel<VehicleModel>
{
    private readonly VehicleService _service = new();

    public VehiclesViewModel(INavigationService navigationService) : base(navigationService, "VehicleDetailsPage")
    {
    }

    protected override Task<DataResult<List<VehicleModel>>> Fetch(bool forceUpdate) => _service.GetVehicleList(forceUpdate);
}
