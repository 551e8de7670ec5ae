using ZALREVIA.MyData.Src.ApiServices;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.MyData.Src.Views.Pledges;

/// <summary>
/// The pledges registered on the citizen's goods; one opens with its creditor, goods and obligations.
/// </summary>
public partial class PledgesViewModel : MyDataListViewModel<PledgeModel>
{
    private readonly PledgesService _service = new();

    public PledgesViewModel(INavigationService navigationService) : base(navigationService, "PledgeDetailsPage")
    {
    }

    protected override Task<DataResult<List<PledgeModel>>> Fetch(bool forceUpdate) => _service.GetPledgesList(forceUpdate);
}
