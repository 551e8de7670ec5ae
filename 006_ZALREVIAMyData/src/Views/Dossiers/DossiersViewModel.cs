using ZALREVIA.MyData.Src.ApiServices;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.MyData.Src.Views.Dossiers;

/// <summary>
/// The enforcement files against the citizen; one opens on its details page.
/// </summary>
public partial class DossiersViewModel : MyDataListViewModel<DossierModel>
{
    private readonly DossiersService _service = new();

    public DossiersViewModel(INavigationService navigationService) : base(navigationService, "DossiersDetailsPage")
    {
    }

    protected override Task<DataResult<List<DossierModel>>> Fetch(bool forceUpdate) => _service.GetDossiersList(forceUpdate);
}
