/*
 * Shows the localities of one region: the region id arrives as a navigation query value, the
 * localities are fetched in the background and appended to an observable list, and a tapped
 * locality is written to the shared data store before going back.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;

namespace ZALREVIA.Payments.ViewModels.Forms;

public partial class LocalitiesListViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;

    public ObservableCollection<Locality> Localities { get; set; } = [];

    private LocalitiesService _service = new();

    public LocalitiesListViewModel(INavigationService navigation)
    {
        _navigationService = navigation;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("RegionId"))
        {
            // The id is read as a string under the "RegionId" key, and that value is passed to
            // GetLocalities.
            var ServiceId = (string)query["RegionId"];
            
            // The fetch runs on a thread-pool task, so this method returns at once; each item is
            // then queued to the main thread because the collection is bound to the UI.
            Task.Run(async () =>
            {
                if (ServiceId != null)
                {
                    var result = await _service.GetLocalities(ServiceId);
                    if (result != null && result.data != null)
                    {
                        foreach (var item in result.data)
                        {
                            MainThread.BeginInvokeOnMainThread(() => Localities.Add(item));
                        }
                    }
                }
            });
        }
    }

    [RelayCommand]
    public async Task Back()
    {
        await _navigationService.GoBackAsync();
    }

    [RelayCommand]
    public async Task ListItem_Clicked(Locality model)
    {
        // The locality is saved before navigating back, so it is already in the store under
        // "Locality" when the previous page resumes.
        DataStorageSingleton.Instance.Put("Locality", model);

        await _navigationService.GoBackAsync();
    }
}
