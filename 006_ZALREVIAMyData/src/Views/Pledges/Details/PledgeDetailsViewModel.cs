using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.MyData.Src.Views.Pledges.Details;

public partial class PledgeDetailsViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;

    [ObservableProperty] private PledgeModel model = new();
    [ObservableProperty] private bool actionsCreditorOpen;
    [ObservableProperty] private bool actionsPledgesGoodOpen;
    [ObservableProperty] private bool actionsObligationsOpen;

    public PledgeDetailsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("model"))
        {
            Model = (PledgeModel)query["model"];
            Title = Model.Creditor?.Name;
        }
    }

    [RelayCommand]
    private void OpenCreditorActions() => ActionsCreditorOpen = !ActionsCreditorOpen;

    [RelayCommand]
    private void OpenPledgesActions() => ActionsPledgesGoodOpen = !ActionsPledgesGoodOpen;

    [RelayCommand]
    private void OpenObligationsActions() => ActionsObligationsOpen = !ActionsObligationsOpen;

    [RelayCommand]
    private async Task Close() => await _navigationService.GoBackAsync(1, true);
}
