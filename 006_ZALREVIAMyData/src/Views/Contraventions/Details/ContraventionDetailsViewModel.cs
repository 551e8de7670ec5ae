using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.MyData.Src.Views.Contraventions.Details;

public partial class ContraventionDetailsViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;

    [ObservableProperty] private ContraventionModel model = new();

    public ContraventionDetailsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("model"))
        {
            Model = (ContraventionModel)query["model"];
            Title = Model.Issuer;
        }
    }

    [RelayCommand]
    private async Task Close() => await _navigationService.GoBackAsync(1, true);
}
