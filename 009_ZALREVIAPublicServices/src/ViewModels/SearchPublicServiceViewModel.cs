/*
 * Searches the public services catalogue and lists the matches. Search runs only when its command
 * is invoked; nothing loads at construction. Each search replaces ServicesList with a new
 * collection, and the generated property change moves the bindings to it. Tapping a result opens
 * ServiceDetailsPage with the item's code and e-service value.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.PublicServices.ServicesAPI;
using ZALREVIA.PublicServices.ServicesAPI.Models;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.PublicServices.ViewModels
{
    /// <summary>
    /// Searches the catalogue by the words the user types; a tap opens the service's details.
    /// </summary>
    public partial class SearchPublicServiceViewModel : BaseViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly SearchPublicServiceAPI _service = new SearchPublicServiceAPI();

        [ObservableProperty]
        private string searchText;

        [ObservableProperty]
        private ObservableCollection<Item> servicesList = new ObservableCollection<Item>();

        [ObservableProperty]
        private bool showNoResultFound;

        [ObservableProperty]
        private bool isRequestOngoing;

        public SearchPublicServiceViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        /// <summary>
        /// A failed search, like one that matches nothing, shows "no results".
        /// </summary>
        [RelayCommand]
        private async Task Search()
        {
            IsRequestOngoing = true;
            // A null SearchText is sent as an empty string.
            var result = await _service.SearchPublicService(SearchText ?? "");
            // A null response, null data or null Items all become an empty list, so the count
            // below is never taken on null.
            var items = result?.data?.Items ?? new List<Item>();
            // A new collection is built instead of refilling the old one, so the list binding
            // updates through ServicesList's change notification.
            ServicesList = new ObservableCollection<Item>(items);
            ShowNoResultFound = items.Count == 0;
            IsRequestOngoing = false;
        }

        [RelayCommand]
        private async Task ListItemClicked(Item item)
        {
            // These two keys are what the service details view model reads.
            await _navigationService.GoToAsync("ServiceDetailsPage", new Dictionary<string, object>
            {
                { "code", item.Code },
                { "eService", item.EService },
            }, true);
        }

        [RelayCommand]
        private async Task Close()
        {
            await _navigationService.GoBackAsync(1, true);
        }
    }
}
