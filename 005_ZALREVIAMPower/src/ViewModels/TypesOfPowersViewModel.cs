/*
 * Loads every power type once and filters the list in memory. ShowPowers rebuilds Powers from
 * _allPowers, keeping the types whose allowed person types contain the selected section's code and
 * whose label contains the search text. Both sides of that test are lowercased and passed through
 * RemoveDiacritics. Switching section clears the search, both in the filter and through the page's
 * ClearSearch callback. Picking a type opens the wizard's second step with that type.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MPower.Enums;
using ZALREVIA.MPower.Models;
using ZALREVIA.MPower.Networking;
using ZALREVIA.Shared.Extensions;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.MPower.ViewModels;

/// <summary>
/// The catalogue of power types: the Citizens section lists the types that may empower a person,
/// the Business section those that may empower a company; a type opens the wizard's second step.
/// </summary>
public partial class TypesOfPowersViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;
    private readonly MainMPowerService _service = new();
    private List<ShortPowerModel> _allPowers = [];
    /// <summary>
    /// Individual (code 1) is the section shown first.
    /// </summary>
    private PersonTypeEnum _personType = PersonTypeEnum.Individual;
    private string _searchQuery = "";

    [ObservableProperty]
    ObservableCollection<ShortPowerModel> powers = [];

    [ObservableProperty]
    bool noResults;

    public Action ClearSearch;

    public TypesOfPowersViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
        // Not awaited: the constructor returns at once, and the list appears when the load
        // completes.
        LoadPowers();
    }

    public async Task LoadPowers()
    {
        IsBusy = true;
        var result = await _service.GetPowerTemplates();
        // A failed call gives an empty list, so NoResults ends true.
        _allPowers = result?.data ?? [];
        IsBusy = false;
        ShowPowers();
    }

    private void ShowPowers()
    {
        // A type shows only if its AllowedPersonType contains the section's code, e.g. [1, 2]
        // appears in both sections and [2] only under Business.
        Powers = new ObservableCollection<ShortPowerModel>(_allPowers.Where(power =>
            power.AllowedPersonType.Contains((int)_personType) &&
            power.Label.ToLower().RemoveDiacritics().Contains(_searchQuery.ToLower().RemoveDiacritics())));
        NoResults = Powers.Count == 0;
    }

    private void SelectSection(PersonTypeEnum personType)
    {
        _personType = personType;
        // The search is reset so that a new section starts unfiltered; ClearSearch is optional.
        _searchQuery = "";
        ClearSearch?.Invoke();
        ShowPowers();
    }

    [RelayCommand]
    void FirstSectionSelected() => SelectSection(PersonTypeEnum.Individual);

    [RelayCommand]
    void SecondSectionSelected() => SelectSection(PersonTypeEnum.Legal);

    [RelayCommand]
    void SearchTextChanged(string searchQuery)
    {
        // A null query is treated as empty text.
        _searchQuery = searchQuery ?? "";
        ShowPowers();
    }

    [RelayCommand]
    async Task ItemSelected(ShortPowerModel model)
    {
        // Passes the chosen type under the key "ShortPowerModel".
        await _navigationService.GoToAsync("NewPowerStep2Page", new Dictionary<string, object>
        {
            { "ShortPowerModel", model }
        });
    }

    [RelayCommand]
    async Task Back()
    {
        await _navigationService.GoBackAsync();
    }
}
