/*
 * Shows one ItemRequest passed under "model" by the requests list. Model starts as an empty
 * ItemRequest, so bindings have an object before navigation fills it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.PublicServices.ServicesAPI.Models;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.PublicServices.ViewModels
{
    /// <summary>
    /// One request, handed over under "model" by the list of requests.
    /// </summary>
    public partial class MyRequestDetailViewModel : BaseViewModel, IQueryAttributable
    {
        private readonly INavigationService _navigationService;

        [ObservableProperty]
        private ItemRequest model = new ItemRequest();

        public MyRequestDetailViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Without a "model" key, the previous Model stays.
            if (query.TryGetValue("model", out var model))
            {
                // The cast throws InvalidCastException if the value is not an ItemRequest.
                Model = (ItemRequest)model;
            }
        }

        [RelayCommand]
        private async Task Close()
        {
            await _navigationService.GoBackAsync(1, true);
        }
    }
}
