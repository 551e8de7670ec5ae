/*
 * Details screen for one fine; the base class holds the model, and the title shown is the fine's
 * Issuer.
 */
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.MyData.Src.Views.Contraventions.Details;

public partial class ContraventionDetailsViewModel : MyDataDetailsViewModel<ContraventionModel>
{
    public ContraventionDetailsViewModel(INavigationService navigationService) : base(navigationService)
    {
    }

    protected override string TitleOf(ContraventionModel model) => model.Issuer;
}
