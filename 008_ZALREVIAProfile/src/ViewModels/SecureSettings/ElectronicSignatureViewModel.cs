/*
 * Loads the user's electronic signatures from ElectronicSignaturesAPIService into SignatureList
 * and opens a tapped one's details page. The constructor starts the first load, and RefreshList
 * repeats it with forceUpdate true. Each load clears and refills the same collection. When the
 * response or its data is null the list ends empty, and ShowNoResultFound is set.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Profile.ViewModels.SecureSettings;

/// <summary>
/// The citizen's qualified electronic signatures, loaded when the page is built; a tapped one
/// opens its details.
/// </summary>
public partial class ElectronicSignatureViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;
    private readonly ElectronicSignaturesAPIService _service = new();

    public ObservableCollection<ESignatureModel> SignatureList { get; } = new();

    [ObservableProperty] private bool isRequestOngoing;
    [ObservableProperty] private bool isRefreshing;
    [ObservableProperty] private bool showNoResultFound;

    public ElectronicSignatureViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
        // The returned task is not awaited, so the constructor returns before the list arrives;
        // IsRequestOngoing is true until the load finishes.
        LoadSignatures(false);
    }

    private async Task LoadSignatures(bool forceUpdate)
    {
        IsRequestOngoing = true;
        var response = await _service.GetSignatureList(null, null, forceUpdate);
        // The list is refilled in place because SignatureList has only a getter, so bindings keep
        // the one instance.
        SignatureList.Clear();
        foreach (var signature in response?.data ?? new())
            SignatureList.Add(signature);
        ShowNoResultFound = SignatureList.Count == 0;
        IsRequestOngoing = false;
    }

    [RelayCommand]
    async Task RefreshList()
    {
        await LoadSignatures(true);
        // IsRefreshing is cleared only after the reload completes, so the bound refresh indicator
        // stays on for the whole request.
        IsRefreshing = false;
    }

    [RelayCommand]
    async Task ListItem_Clicked(ESignatureModel model)
    {
        await _navigationService.GoToAsync("ElectronicSignatureDetailsPage", new Dictionary<string, object> { ["signature"] = model }, true);
    }

    [RelayCommand]
    async Task Close()
    {
        await _navigationService.GoBackAsync(1, true);
    }
}
