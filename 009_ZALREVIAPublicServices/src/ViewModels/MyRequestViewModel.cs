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
    /// The requests the user submitted, from every authority in one list, and their result documents.
    /// </summary>
    public partial class MyRequestViewModel : BaseViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly FODServiceAPI _service = new FODServiceAPI();

        [ObservableProperty]
        private ObservableCollection<ItemRequest> requestsList = new ObservableCollection<ItemRequest>();

        [ObservableProperty]
        private bool showNoResultFound;

        [ObservableProperty]
        private bool isRequestOtgoing;

        public MyRequestViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            LoadRequestsCommand.Execute(null);
        }

        /// <summary>
        /// The authorities' groups are flattened in the order the server gives; a failed load shows
        /// "no results".
        /// </summary>
        [RelayCommand]
        private async Task LoadRequests()
        {
            IsRequestOtgoing = true;
            var result = await _service.GetMyRequests();
            var items = (result?.data ?? new List<MyRequestModel>()).SelectMany(group => group.Items ?? new List<ItemRequest>()).ToList();
            RequestsList = new ObservableCollection<ItemRequest>(items);
            ShowNoResultFound = items.Count == 0;
            IsRequestOtgoing = false;
        }

        [RelayCommand]
        private async Task ListItemClicked(ItemRequest item)
        {
            await _navigationService.GoToAsync("MyRequestDetailPage", new Dictionary<string, object>
            {
                { "model", item },
            }, true);
        }

        /// <summary>
        /// Downloads the request's result document and hands it to the phone's share sheet.
        /// </summary>
        [RelayCommand]
        private async Task DownloadDocument(ItemRequest item)
        {
            IsRequestOtgoing = true;
            var result = await _service.DownloadDocument(item.ServiceId, item.Id);
            IsRequestOtgoing = false;
            if (result?.data != null)
            {
                await Share.Default.RequestAsync(new ShareFileRequest { Title = item.ServiceName, File = result.data });
            }
        }

        [RelayCommand]
        private async Task Close()
        {
            await _navigationService.GoBackAsync(1, true);
        }
    }
}
