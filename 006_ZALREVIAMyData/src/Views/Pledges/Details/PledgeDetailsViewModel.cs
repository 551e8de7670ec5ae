/*
 * Details of one pledge, received through the base class's "model" query and titled by its
 * creditor's name. Three independent flags, for the creditor, the pledged goods and the
 * obligations, are each flipped by their own command.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.MyData.Src.Views.Pledges.Details;

public partial class PledgeDetailsViewModel : MyDataDetailsViewModel<PledgeModel>
{
    public PledgeDetailsViewModel(INavigationService navigationService) : base(navigationService)
    {
    }

    /// <summary>
    /// A pledge that carries no creditor gets a null title.
    /// </summary>
    protected override string TitleOf(PledgeModel model) => model.Creditor?.Name;

    [ObservableProperty] private bool actionsCreditorOpen;

    [RelayCommand]
    private void OpenCreditorActions() => ActionsCreditorOpen = !ActionsCreditorOpen;

    [ObservableProperty] private bool actionsPledgesGoodOpen;

    [RelayCommand]
    private void OpenPledgesActions() => ActionsPledgesGoodOpen = !ActionsPledgesGoodOpen;

    [ObservableProperty] private bool actionsObligationsOpen;

    [RelayCommand]
    private void OpenObligationsActions() => ActionsObligationsOpen = !ActionsObligationsOpen;
}
