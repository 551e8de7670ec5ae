/*
 * Keeps the list of payees and their amounts for the service received under "Service". Adding a
 * payee opens BeneficiariesListPage. The picked payee, and later the amount dialog's result, come
 * back through DataStorageSingleton and are taken in OnPageAppearing, which matches payees by
 * Beneficiary.Key so that each appears once. UpdateState then moves the add button and colours
 * Continue according to whether the list is empty. GoToNextStepPage hands the service and a copy
 * of the list to FormStepPage.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Payments.Views.Forms;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Payments.ViewModels.Forms;

/// <summary>
/// The first step of a service with several payees (courts): each payee is picked from the service's
/// list and given its amount in a dialog; Next opens the form with them.
/// </summary>
public partial class FormStepMoreBenefeciaresViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;
    private ServiceModel _service;

    public ObservableCollection<BeneficiaryAmount> BeneficiariesList { get; } = new ObservableCollection<BeneficiaryAmount>();

    [ObservableProperty]
    public bool noServices = true;

    [ObservableProperty]
    public bool addServices;

    [ObservableProperty]
    public bool addServiceButton = true;

    [ObservableProperty]
    public int buttonAddServiceGridRow;

    [ObservableProperty]
    public LayoutOptions buttonAddServiceVerticalOption = LayoutOptions.Center;

    [ObservableProperty]
    public Color continueButtonColor;

    public FormStepMoreBenefeciaresViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
        // Sets the empty-list layout before any payee exists.
        UpdateState();
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("Service"))
            _service = (ServiceModel)query["Service"];
    }

    /// <summary>
    /// Takes what the payee list and the amount dialog handed back: a picked payee opens the dialog,
    /// a saved amount adds or replaces its payee, a deletion removes it.
    /// </summary>
    public async Task OnPageAppearing()
    {
        // Picking a payee already listed reopens the dialog with its current entry and amount
        // rather than a blank one. The return means the save and delete keys are not read on this
        // appearance.
        if (DataStorageSingleton.Instance.Pop("Beneficiary") is Beneficiary picked)
        {
            var existing = BeneficiariesList.FirstOrDefault(b => b.Beneficiary.Key == picked.Key);
            await OpenAmountDialog(existing ?? new BeneficiaryAmount { Beneficiary = picked });
            return;
        }
        if (DataStorageSingleton.Instance.Pop("BeneficiaryToSave") is BeneficiaryAmount saved)
        {
            // DisplayAmount is derived here from Amount, so the listed text follows the saved
            // amount.
            saved.DisplayAmount = ParsersUtils.FormatDecimal(saved.Amount);
            var index = BeneficiariesList.ToList().FindIndex(b => b.Beneficiary.Key == saved.Beneficiary.Key);
            // A new key is appended, and an existing key replaces the entry at the same position,
            // so editing keeps the list order.
            if (index < 0)
                BeneficiariesList.Add(saved);
            else
                BeneficiariesList[index] = saved;
        }
        if (DataStorageSingleton.Instance.Pop("BeneficiaryToDelete") is BeneficiaryAmount deleted)
            BeneficiariesList.Remove(BeneficiariesList.FirstOrDefault(b => b.Beneficiary.Key == deleted.Beneficiary.Key));
        UpdateState();
    }

    private void UpdateState()
    {
        AddServices = BeneficiariesList.Count > 0;
        NoServices = !AddServices;
        ButtonAddServiceGridRow = AddServices ? 1 : 0;
        ButtonAddServiceVerticalOption = AddServices ? LayoutOptions.Start : LayoutOptions.Center;
        var dark = Application.Current?.RequestedTheme == AppTheme.Dark;
        // With payees, the button takes HumanWhite in the dark theme and HumanBlack otherwise;
        // with none it takes LGray3. A missing resource leaves the colour unchanged.
        if (Application.Current?.Resources.TryGetValue(AddServices ? (dark ? "HumanWhite" : "HumanBlack") : "LGray3", out var color) == true)
            ContinueButtonColor = (Color)color;
    }

    private async Task OpenAmountDialog(BeneficiaryAmount beneficiary)
    {
        // The payee is stored under "BeneficiaryInDialog" before the modal opens, for the dialog
        // to take.
        DataStorageSingleton.Instance.Put("BeneficiaryInDialog", beneficiary);
        await _navigationService.PushModalAsync<ServiceAmountInput>();
    }

    [RelayCommand]
    public async Task OpenServiceAmountInput() =>
        await _navigationService.GoToAsync("BeneficiariesListPage", new Dictionary<string, object> { { "ServiceId", _service.ServiceID } });

    [RelayCommand]
    public async Task Edit_Clicked(BeneficiaryAmount item) => await OpenAmountDialog(item);

    [RelayCommand]
    public async Task GoToNextStepPage()
    {
        // Next does nothing while the list is empty.
        if (BeneficiariesList.Count == 0)
            return;
        // ToList passes a copy, so later changes here do not alter the list the form received.
        await _navigationService.GoToAsync("FormStepPage", new Dictionary<string, object>
        {
            { "Service", _service },
            { "Beneficiaries", BeneficiariesList.ToList() }
        });
    }

    [RelayCommand]
    public async Task Back() => await _navigationService.GoBackAsync(1, true);
}
