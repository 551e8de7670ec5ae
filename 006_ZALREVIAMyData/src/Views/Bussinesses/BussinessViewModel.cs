using ZALREVIA.MyData.Src.ApiServices;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.MyData.Src.Views.Bussinesses;

/// <summary>
/// The companies the citizen is linked to; one opens on its details page.
/// </summary>
public partial class BussinessViewModel : MyDataListViewModel<BussinessModel>
{
    private readonly BussinessService _service = new();

    public BussinessViewModel(INavigationService navigationService) : base(navigationService, "BussinessDetailsPage")
    {
    }

    protected override Task<DataResult<List<BussinessModel>>> Fetch(bool forceUpdate) => _service.GetBussinessList(forceUpdate);
}
