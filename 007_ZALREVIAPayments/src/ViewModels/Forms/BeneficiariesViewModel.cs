/*
 * Loads the beneficiaries for a service id received as a navigation query, keeps a sorted master
 * list, and shows a bound copy filtered by search text. The master list `Beneficiaries` is only
 * replaced by a successful load. The bound list `BeneficiariesList` is rebuilt from the master
 * list on every search. Choosing an item stores it in `DataStorageSingleton` under "Beneficiary"
 * and navigates back one level.
 */
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Payments.ViewModels.Forms;

public partial class BeneficiariesViewModel : BaseViewModel, IQueryAttributable

{
    #region VARIABLES
    private readonly INavigationService _navigationService;
    private FormsService _service = new FormsService();
    /// <summary>
    /// Full sorted result of the last successful load; searches always filter from here rather than
    /// from the displayed list, so clearing the search restores every item.
    /// </summary>
    private List<Beneficiary> Beneficiaries = new List<Beneficiary>();

    /// <summary>
    /// Collection shown to the user; it gets a new instance on load and on a search with matches,
    /// but is cleared in place when a search matches nothing.
    /// </summary>
    [ObservableProperty]
    ObservableCollection<Beneficiary> beneficiariesList = new ObservableCollection<Beneficiary>();

    [ObservableProperty]
    bool showNoResultsFound;
    #endregion

    public BeneficiariesViewModel(INavigationService navigation)
    {
        _navigationService = navigation;
        ShowNoResultsFound = false;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
       // Only the "ServiceId" key starts a load, and its value must be a string. The load task is
       // not awaited, so this returns before any data arrives.
       if(query.ContainsKey("ServiceId"))
        {
            string id = (string)query["ServiceId"];
            GetBeneficiaries(id);
        }
    }
    #region COMMANDS

    [RelayCommand]
    public void SearchTextChanged(string text)
    {
        SearchBeneficiaries(text);
    }

    private async Task GetBeneficiaries(string id)
    {
        var benefs = new List<Beneficiary>();
        if (id != null)
        {
            IsBusy = true;
            ShowNoResultsFound = false;
            var result = await _service.GetBeneficiaries(id);
            // A null response or null data only sets the no-results flag, leaving both lists as
            // they were.
            if (result != null && result.data != null) 
            {
                foreach (var item in result.data)
                {
                    benefs.Add(item);
                }
                // Sorted ascending by Value, e.g. "Beta", "Alpha" becomes "Alpha", "Beta";
                // searches keep this order.
                benefs = benefs.OrderBy(item => item.Value).ToList();
                BeneficiariesList = new ObservableCollection<Beneficiary>(benefs);
                Beneficiaries = benefs;            
            }
            else
            {
                ShowNoResultsFound = true;
            }
            IsBusy = false;
        }
    }

    private void SearchBeneficiaries(string searchQuery)
    {
        if(!string.IsNullOrEmpty(searchQuery) || !string.IsNullOrWhiteSpace(searchQuery))
        {
            // Case-insensitive substring match, done by lowercasing both sides, e.g. "al" matches
            // "Alpha" and "Royal". Whitespace-only text also reaches this branch and is matched
            // literally.
            var result = Beneficiaries.Where(item => item.Value.ToLower().Contains(searchQuery.ToLower())).OrderBy(item => item.Value).ToList();
            if(result.Count == 0)
            {
                ShowNoResultsFound = true;
                BeneficiariesList.Clear();
            }
            else
            {
                ShowNoResultsFound = false;
                BeneficiariesList = new ObservableCollection<Beneficiary>(result);
            }
        }
        else
        {              
            // Reached only for null or empty text; shows the whole master list again.
            ShowNoResultsFound = false;
            BeneficiariesList = new ObservableCollection<Beneficiary>(Beneficiaries);
        }
    }

    [RelayCommand]
    public async Task Back()
    {
      await _navigationService.GoBackAsync(levels: 1, animate: true);
    }



    [RelayCommand]
    public async Task ListItem_Clicked(Beneficiary model)
    {
        // The chosen item is stored before navigating back, and nothing else is returned to the
        // previous page.
        DataStorageSingleton.Instance.Put("Beneficiary", model);
        await _navigationService.GoBackAsync(levels: 1, animate: true);
    }
    #endregion
}
