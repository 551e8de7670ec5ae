using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.MyData.Src.Views.ImmovableProperty.Details;

public partial class ImmovableDetailsViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;

    [ObservableProperty] private ImmovablePropertyModel model = new();
    [ObservableProperty] private bool actionsOpen;

    public ImmovableDetailsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("model"))
            Model = (ImmovablePropertyModel)query["model"];
    }

    [RelayCommand]
    private void OpenActions() => ActionsOpen = !ActionsOpen;

    [RelayCommand]
    private async Task Close() => await _navigationService.GoBackAsync(1, true);
}
