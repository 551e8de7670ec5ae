/*
 * Receives a child's doses under "vaccines" and shows them sorted. On a tap it passes the chosen
 * Dose under "dose" to the details page, whose view model reads that key.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.EHealth.Models;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.EHealth.ViewModels;

/// <summary>
/// A child's vaccine doses, most recent first. A singleton: each visit replaces the list.
/// </summary>
public partial class VaccinesViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;

    [ObservableProperty] private ObservableCollection<Dose> vaccines = new ObservableCollection<Dose>();

    public VaccinesViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("vaccines", out var vaccines))
        {
            // A null list becomes empty. Otherwise doses are ordered by VaccineDate descending, so
            // a dose given later comes before one given earlier. When the key is absent the
            // previous list stays, and the value must be a List<Dose> for the cast.
            Vaccines = new ObservableCollection<Dose>(((List<Dose>)vaccines ?? new List<Dose>()).OrderByDescending(d => d.VaccineDate));
        }
    }

    [RelayCommand]
    private async Task VaccineTapped(Dose dose)
    {
        await _navigationService.GoToAsync("VaccineDetailsPage", new Dictionary<string, object>
        {
            { "dose", dose },
        }, true);
    }

    [RelayCommand]
    private async Task Close()
    {
        await _navigationService.GoBackAsync(1, true);
    }
}
