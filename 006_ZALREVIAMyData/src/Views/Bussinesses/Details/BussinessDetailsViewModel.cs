using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.MyData.Src.Views.Bussinesses.Details;

public partial class BussinessDetailsViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;

    [ObservableProperty] private BussinessModel model = new();

    public BussinessDetailsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("model"))
        {
            Model = (BussinessModel)query["model"];
            Title = Model.Name;
        }
    }

    [RelayCommand]
    private async Task Close() => await _navigationService.GoBackAsync(1, true);
}
