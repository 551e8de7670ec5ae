/*
 * Shows one access entry fetched by the "id" that navigation passes in. The fetched data becomes
 * Model, and ShowNoResults is set when nothing comes back.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Profile.ViewModels.SecureSettings;

/// <summary>
/// One access to the citizen's data, asked of the server by the "id" the list hands on.
/// </summary>
public partial class HistoryAccessDetailsViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;
    private readonly HistoryAccesDataAPIService _service = new();

    [ObservableProperty] private HistoryAccessDataModel model;
    [ObservableProperty] private bool isRequestOngoing;
    [ObservableProperty] private bool showNoResults;

    public HistoryAccessDetailsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    /// <summary>
    /// Navigation calls this method. Without an "id" key nothing loads: Model stays null and
    /// ShowNoResults stays false.
    /// </summary>
    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("id", out var id))
        {
            IsRequestOngoing = true;
            // The cast throws InvalidCastException if "id" holds anything but a string.
            var response = await _service.GetHistoryAccessDetails((string)id);
            Model = response?.data;
            ShowNoResults = Model == null;
            IsRequestOngoing = false;
        }
    }

    [RelayCommand]
    async Task Close()
    {
        await _navigationService.GoBackAsync(1, true);
    }
}
