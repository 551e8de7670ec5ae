/*
 * Loads a service's form fields and hands them to the page through OnPropertiesFetched. The
 * validity flags are public fields that callers set before calling EnableContinue, which only
 * recolours Continue. GoToFormInvoicePage takes the collected values and the sum. Region and
 * locality arrive through DataStorageSingleton; they are read without removal on each appearance
 * and removed only in Back.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Models.Templates;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Payments.ViewModels.Forms;

/// <summary>
/// A service's form: the fields the service asks for, and the sum when one payee receives it (the
/// several-payee form brings its own amounts). A "CustomizedSelect" field becomes one selector a type
/// of choice, as for templates.
/// </summary>
public partial class FormStepViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;
    private readonly ILocalizationResourceManager _localizationResourceManager;
    private readonly FormsService _service = new FormsService();
    private List<BeneficiaryAmount> _beneficiaries;

    public Action<List<Prop>> OnPropertiesFetched;
    public Action BackAction;

    public ServiceModel Service { get; private set; }
    public Beneficiary SingleBeneficiary { get; private set; }
    public string CustomerName { get; private set; }
    public string Idnp { get; private set; }

    /// <summary>
    /// FieldsValids and SumValid start false, so Continue starts disabled; IdnpValid and NameValid
    /// start true.
    /// </summary>
    public bool SumValid, FieldsValids, IdnpValid = true, NameValid = true;

    [ObservableProperty]
    public bool showSum;

    [ObservableProperty]
    public bool show2Indicators;

    [ObservableProperty]
    public bool show3Indicators;

    [ObservableProperty]
    public Color continueButtonColor;

    [ObservableProperty]
    Locality region;

    [ObservableProperty]
    Locality chosenLocality;

    public FormStepViewModel(INavigationService navigationService, ILocalizationResourceManager localizationResourceManager)
    {
        _navigationService = navigationService;
        _localizationResourceManager = localizationResourceManager;
        EnableContinue();
    }

    /// <summary>
    /// "Service" starts the load; "Beneficiaries" (from the several-payee form) replaces the sum.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // This is read before the Service check, so the indicator flags below already know whether
        // several payees came in the same query.
        if (query.ContainsKey("Beneficiaries"))
            _beneficiaries = (List<BeneficiaryAmount>)query["Beneficiaries"];
        // Once Service is set, later queries do not reload the form.
        if (!query.ContainsKey("Service") || Service != null)
            return;
        Service = (ServiceModel)query["Service"];
        // With several payees the page shows three step indicators and no sum field; with one
        // payee it shows two indicators and the sum.
        Show3Indicators = _beneficiaries != null;
        Show2Indicators = !Show3Indicators;
        ShowSum = !Show3Indicators;
        _ = LoadForm();
    }

    private async Task LoadForm()
    {
        IsBusy = true;
        // The user's identifier and full name come from SecureStorage.
        Idnp = await SecureStorage.GetAsync("nameIdentifier");
        CustomerName = await SecureStorage.GetAsync("firstName") + " " + await SecureStorage.GetAsync("lastName");
        if (_beneficiaries == null)
            SingleBeneficiary = (await _service.GetBeneficiaries(Service.ServiceID))?.data?.FirstOrDefault();
        var props = (await _service.GetProps(Service.ServiceID))?.data;
        var customized = props?.FirstOrDefault(p => p.Type == "CustomizedSelect");
        // Each distinct option Type becomes its own "selected" field holding that type's options.
        // It takes the customized field's DisplayOrder and keeps that field as MainProp, and the
        // customized field itself stays in the list. Example: options typed A, A and B give two
        // fields, A with two options and B with one.
        if (customized != null && (await _service.GetPropCustomizedObject(Service.ServiceID))?.data is { } options)
        {
            foreach (var type in options.Select(o => o.Type).Distinct())
            {
                var typeDisplay = _localizationResourceManager[type];
                props.Add(new Prop
                {
                    DisplayName = string.IsNullOrEmpty(typeDisplay) ? type : typeDisplay,
                    DisplayOrder = customized.DisplayOrder,
                    Type = "selected",
                    CustomType = type,
                    MainProp = customized,
                    ListToSelect = options.Where(o => o.Type == type).ToList()
                });
            }
        }
        IsBusy = false;
        // props is null when the request returns no data, and the page receives it as it is.
        OnPropertiesFetched?.Invoke(props);
    }

    public void OnPageAppearing()
    {
        // Get leaves Region and Locality stored, so they survive repeated appearances until Back
        // removes them.
        if (DataStorageSingleton.Instance.Get("Region") is Locality region)
            Region = region;
        if (DataStorageSingleton.Instance.Get("Locality") is Locality locality)
            ChosenLocality = locality;
    }

    /// <summary>
    /// Continue is shown enabled once every field is valid, and the sum too where it is asked.
    /// </summary>
    public void EnableContinue()
    {
        // The sum counts only when ShowSum is set. Example: one payee, valid fields and an invalid
        // sum give LGray3, while with several payees the same state enables Continue.
        var enabled = FieldsValids && IdnpValid && NameValid && (!ShowSum || SumValid);
        var dark = Application.Current?.RequestedTheme == AppTheme.Dark;
        if (Application.Current?.Resources.TryGetValue(enabled ? (dark ? "HumanWhite" : "HumanBlack") : "LGray3", out var color) == true)
            ContinueButtonColor = (Color)color;
    }

    /// <summary>
    /// Opens the invoice summary with the form's values: the one payee with the sum, or the payees
    /// of the several-payee form.
    /// </summary>
    public async Task GoToFormInvoicePage(List<Prop> properties, decimal sum, List<CustomSelectedItem> selectedItems)
    {
        // With one payee, the sum is attached to SingleBeneficiary. Steps tells the invoice page
        // whether there are 2 or 3 steps, matching the indicators.
        var beneficiaries = _beneficiaries ?? new List<BeneficiaryAmount> { new BeneficiaryAmount { Beneficiary = SingleBeneficiary, Amount = sum } };
        await _navigationService.GoToAsync("FormInvoicePage", new Dictionary<string, object>
        {
            { "Beneficiaries", beneficiaries },
            { "Steps", _beneficiaries == null ? 2 : 3 },
            { "Service", Service },
            { "LocalityName", ChosenLocality?.Name },
            { "RegionName", Region?.Name },
            { "CustomizedSelections", selectedItems },
            { "Properties", properties }
        });
    }

    [RelayCommand]
    public async Task SelectRegion() => await _navigationService.GoToAsync("RegionListPage");

    [RelayCommand]
    public async Task SelectLocality()
    {
        // Nothing opens without a region; the region's LocalityId is passed as a string.
        if (Region != null)
            await _navigationService.GoToAsync("LocalityListPage", new Dictionary<string, object> { { "RegionId", Region.LocalityId.ToString() } });
    }

    [RelayCommand]
    public async Task Back()
    {
        // BackAction runs first; then region and locality are removed so that the next form starts
        // without them.
        BackAction?.Invoke();
        DataStorageSingleton.Instance.Pop("Locality");
        DataStorageSingleton.Instance.Pop("Region");
        await _navigationService.GoBackAsync(1, true);
    }
}
