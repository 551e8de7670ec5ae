using ZALREVIA.MyData.Src.ApiServices;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.MyData.Src.Views.Childrens;

/// <summary>
/// The citizen's minor children; one opens with the child's documents and family doctor.
/// </summary>
public partial class ChildrensViewModel : MyDataListViewModel<ChildrenModel>
{
    private readonly ChildrensService _service = new();

    public ChildrensViewModel(INavigationService navigationService) : base(navigationService, "ChildrensDetailsPage")
    {
    }

    protected override Task<DataResult<List<ChildrenModel>>> Fetch(bool forceUpdate) => _service.GetChildrensList(forceUpdate);
}
