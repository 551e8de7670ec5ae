/*
 * Drives the first booking step with the public services agency as a chain of choices. Providers
 * load on first appearance, picking a provider loads its services, and picking a service loads its
 * branches and unit options; each pick clears the choices below it. Continue writes the branch and
 * unit count onto the chosen service object and hands that object to the slot page. RequestOtgoing
 * is raised around every fetch.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.EAppointments.Model.Asp;
using ZALREVIA.EAppointments.Services;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.EAppointments.ViewModels.Asp;

/// <summary>
/// First step of a booking with the public services agency: the provider, its service, the
/// branch and the number of additional units.
/// </summary>
public partial class AspServiceOptionsViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;
    private readonly AspApiService _service = new();

    [ObservableProperty] private ObservableCollection<AspServiceProvider> providers = new();
    [ObservableProperty] private ObservableCollection<AspService> services = new();
    [ObservableProperty] private ObservableCollection<AspServiceBranches> branches = new();
    [ObservableProperty] private List<int> additionalUnitsOptions = new();
    [ObservableProperty] private int additionalUnits;
    [ObservableProperty] private AspServiceProvider selectedProvider;
    [ObservableProperty] private bool requestOtgoing;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ContinueEnabled), nameof(ShowAdditionalUnits))]
    private AspService selectedService;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ContinueEnabled))]
    private AspServiceBranches selectedBranch;

    public bool ContinueEnabled => SelectedService != null && SelectedBranch != null;

    /// <summary>
    /// A null service makes the lifted comparison false, so this stays false until a service with a
    /// positive maximum is picked.
    /// </summary>
    public bool ShowAdditionalUnits => SelectedService?.MaxAdditionalUnits > 0;

    public AspServiceOptionsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public async Task OnAppearing()
    {
        // Providers are fetched only while the list is empty. Once loaded, later appearances do
        // nothing, but a null or empty result becomes an empty list and is fetched again next
        // time.
        if (Providers.Count > 0)
            return;
        RequestOtgoing = true;
        var result = await _service.GetProviders();
        Providers = new ObservableCollection<AspServiceProvider>(result?.data ?? new());
        RequestOtgoing = false;
    }

    [RelayCommand]
    private async Task SelectProvider(AspServiceProvider provider)
    {
        SelectedProvider = provider;
        // The old service and branch belong to another provider, so they are cleared. Branches is
        // emptied because it listed the old service's branches.
        SelectedService = null;
        SelectedBranch = null;
        Branches = new ObservableCollection<AspServiceBranches>();
        RequestOtgoing = true;
        var result = await _service.GetServicesByProvider(provider.PublicId);
        Services = new ObservableCollection<AspService>(result?.data ?? new());
        RequestOtgoing = false;
    }

    [RelayCommand]
    private async Task SelectService(AspService service)
    {
        SelectedService = service;
        SelectedBranch = null;
        // There is one option per count from zero up to the maximum inclusive: a maximum of 2
        // gives 0, 1 and 2. The choice starts again at 0.
        AdditionalUnitsOptions = Enumerable.Range(0, service.MaxAdditionalUnits + 1).ToList();
        AdditionalUnits = 0;
        RequestOtgoing = true;
        var result = await _service.GetServiceBranches(service.PublicId);
        Branches = new ObservableCollection<AspServiceBranches>(result?.data ?? new());
        RequestOtgoing = false;
    }

    [RelayCommand]
    private void SelectBranch(AspServiceBranches branch) => SelectedBranch = branch;

    [RelayCommand]
    private async Task Continue()
    {
        // The choices travel on the service object itself, so they reach the slot page inside the
        // "model" parameter.
        SelectedService.LocationBranche = SelectedBranch;
        SelectedService.AdditionalUnits = AdditionalUnits;
        await _navigationService.GoToAsync("SelectAspSlotPage", new Dictionary<string, object> { { "model", SelectedService } }, true);
    }

    [RelayCommand]
    private async Task Close()
    {
        await _navigationService.GoBackAsync();
    }
}
