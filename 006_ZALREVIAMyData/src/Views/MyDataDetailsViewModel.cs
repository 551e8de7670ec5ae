using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.MyData.Src.Views;

/// <summary>
/// A "my data" details page: the record its list hands on under the query key "model", titled by
/// TitleOf.
/// </summary>
public abstract partial class MyDataDetailsViewModel<T> : BaseViewModel, IQueryAttributable where T : new()
{
    private readonly INavigationService _navigationService;

    [ObservableProperty] private T model = new();

    protected MyDataDetailsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    protected abstract string TitleOf(T model);

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("model"))
        {
            Model = (T)query["model"];
            Title = TitleOf(Model);
        }
    }

    [RelayCommand]
    private async Task Close() => await _navigationService.GoBackAsync(1, true);
}
