/*
 * Details screen for one border crossing; the base class holds the model, and the title is the
 * crossing point.
 */
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.MyData.Src.Views.BorderCross.Details;

public partial class BorderCrossDetailsViewModel : MyDataDetailsViewModel<BorderCrossModel>
{
    public BorderCrossDetailsViewModel(INavigationService navigationService) : base(navigationService)
    {
    }

    protected override string TitleOf(BorderCrossModel model) => model.CrossingPoint;
}
