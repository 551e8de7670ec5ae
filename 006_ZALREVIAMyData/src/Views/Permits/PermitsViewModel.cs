using ZALREVIA.MyData.Src.ApiServices;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.MyData.Src.Views.Permits;

/// <summary>
/// The permits and licences issued to the citizen; one opens on its details page.
/// </summary>
public partial class PermitsViewModel : MyDataListViewModel<PermitModel>
{
    private readonly PermitsService _service = new();

    public PermitsViewModel(INavigationService navigationService) : base(navigationService, "PermitsDetailsPage")
    {
    }

    protected override Task<DataResult<List<PermitModel>>> Fetch(bool forceUpdate) => _service.GetPermitsList(forceUpdate);
}
