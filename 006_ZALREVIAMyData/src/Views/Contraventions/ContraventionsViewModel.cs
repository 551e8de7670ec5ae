using ZALREVIA.MyData.Src.ApiServices;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.MyData.Src.Views.Contraventions;

/// <summary>
/// The citizen's fines in a period; one opens with what is paid and what is left to pay.
/// </summary>
public partial class ContraventionsViewModel : MyDataPeriodListViewModel<ContraventionModel>
{
    private readonly ContraventionService _service = new();

    public ContraventionsViewModel(INavigationService navigationService) : base(navigationService, "ContraventionDetailsPage")
    {
    }

    protected override Task<DataResult<List<ContraventionModel>>> Fetch(bool forceUpdate) =>
        _service.GetContraventionList(From, To, forceUpdate);
}
