/*
 * Details screen for one linked company; the base class holds the model, and the title shown is
 * the company name.
 */
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.MyData.Src.Views.Bussinesses.Details;

public partial class BussinessDetailsViewModel : MyDataDetailsViewModel<BussinessModel>
{
    public BussinessDetailsViewModel(INavigationService navigationService) : base(navigationService)
    {
    }

    protected override string TitleOf(BussinessModel model) => model.Name;
}
