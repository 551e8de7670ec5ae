/*
 * Holds the dose shown on the details page, replaced from the "dose" query value that
 * VaccinesViewModel passes when a dose is tapped.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.EHealth.Models;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.EHealth.ViewModels;

/// <summary>
/// One vaccine dose. A singleton: each visit shows the dose it is handed.
/// </summary>
public partial class VaccineDetailsViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;

    /// <summary>
    /// It starts as an empty Dose so bindings have an object before the first navigation.
    /// </summary>
    [ObservableProperty] private Dose dose = new Dose();

    public VaccineDetailsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Without a "dose" key the dose from the previous visit stays. The value must be a Dose
        // for the cast.
        if (query.TryGetValue("dose", out var dose))
        {
            Dose = (Dose)dose;
        }
    }

    [RelayCommand]
    private async Task Close()
    {
        await _navigationService.GoBackAsync(1, true);
    }
}
