using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.MyData.Src.Views.BorderCross.Details;

public partial class BorderCrossDetailsViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;

    [ObservableProperty] private BorderCrossModel model = new();

    public BorderCrossDetailsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("model"))
        {
            Model = (BorderCrossModel)query["model"];
            Title = Model.CrossingPoint;
        }
    }

    [RelayCommand]
    private async Task Close() => await _navigationService.GoBackAsync(1, true);
}
