/*
 * Lets the user pick one value from a list passed in through the "content" navigation query. The
 * full list is cached, each search rebuilds the shown collection from that cache, and the chosen
 * item's Value is stored under its Type before going back.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;

namespace ZALREVIA.Payments.ViewModels.Forms;

public partial class SelectorDataViewModel : BaseViewModel, IQueryAttributable
{
    private INavigationService _navigationService;

    [ObservableProperty]
    private ObservableCollection<CustomizedProp> listOfProps = [];

    private List<CustomizedProp> listOfPropsCached = [];

    [ObservableProperty]
    public bool showNoResultFound;

    public SelectorDataViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("content"))
        {
            // The cache stays the unfiltered source, so clearing the search restores every item.
            listOfPropsCached = (List<CustomizedProp>)query["content"];

            ListOfProps = new ObservableCollection<CustomizedProp>(listOfPropsCached);

            this.ShowNoResultFound = ListOfProps.Count == 0;
        }
    }

    [RelayCommand]
    public async Task ListItem_Clicked(CustomizedProp model)
    {
        // A null Type is stored under the empty-string key.
        DataStorageSingleton.Instance.Put(model.Type ?? "", model.Value);

        await _navigationService.GoBackAsync();
    }

    [RelayCommand]
    public void SearchTextChanged(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            ListOfProps = new ObservableCollection<CustomizedProp>(listOfPropsCached);
            this.ShowNoResultFound = ListOfProps.Count == 0;
            return;
        }

        // Matching is a case-insensitive substring test on Value: with text "CL", an item with
        // Value "Cluj" matches because both sides are lowercased.
        var items = listOfPropsCached.Where(obj => obj.Value.ToLower().Contains(text.ToLower())).ToList();
        ListOfProps = new ObservableCollection<CustomizedProp>(items);
        this.ShowNoResultFound = ListOfProps.Count == 0;
    }

    [RelayCommand]
    public async Task Back()
    {
        await _navigationService.GoBackAsync();
    }
}
