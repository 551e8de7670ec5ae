/*
 * Backs the details page of a saved payment template. When the page opens with a "templateID"
 * query, it reads the customer's identity from secure storage, fetches the template on a
 * background task, and adds one selectable property for each customized type. It then passes the
 * template to OnTemplateFetched. Region and locality picks travel through DataStorageSingleton:
 * the pick commands open the list pages, and OnPageAppearing reads the results back. Saved stores
 * the edited template, then goes back or opens the invoice form, depending on the Save/NoSave
 * pair.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Models;
using ZALREVIA.Payments.Models.Templates;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.Controls;
using ZALREVIA.Payments.Network;
using System.Diagnostics.CodeAnalysis;
using LocalizationResourceManager.Maui;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models.Forms;

namespace ZALREVIA.Payments.ViewModels.Templates;

public partial class TemplatesDetailsViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;
    private readonly PaymentsTemplatesService _service = new PaymentsTemplatesService();
    private readonly FormsService _formsService = new FormsService();
    [ObservableProperty]
    public PaymentTemplate template;
    [ObservableProperty]
    public string templateID;
    [ObservableProperty]
    public string total;
    [ObservableProperty]
    public string idnp;
    [ObservableProperty]
    public string customerName;
    public bool SaveChanges { get; set; }
    public Action<bool> OnSaveClicked;
    [ObservableProperty]
    public bool save;
    [ObservableProperty]
    public bool noSave;
    [ObservableProperty]
    public bool showTemplate;
    [ObservableProperty]
    bool enableContinue = true;
    ILocalizationResourceManager _localizationResourceManager;
    /// <summary>
    /// Gets the template's "CustomizedSelect" properties; its first entry supplies DisplayOrder and
    /// MainProp for each generated property.
    /// </summary>
    public List<InvoiceProperty> CustomProperties = new List<InvoiceProperty>();
    public List<int> ParentIds = new List<int>();
    [ObservableProperty]
    List<Prop> properties = new List<Prop>();
    [ObservableProperty]
    Locality region;
    [ObservableProperty]
    Locality chosenLocality;
    public Action<PaymentTemplate> OnTemplateFetched;
    /// <summary>
    /// Passed to UpdateTemplate along with the props.
    /// </summary>
    public List<CustomSelectedItem> CustomizedProps = new List<CustomSelectedItem>();

    public TemplatesDetailsViewModel(
        INavigationService navigationService,
        ILocalizationResourceManager localizationResourceManager
        )
    {
        _navigationService = navigationService;
        _localizationResourceManager = localizationResourceManager;
        // Save and NoSave start opposite and SaveClicked keeps them so, which means Saved takes
        // exactly one of its two branches.
        Save = false;
        NoSave = true;
    }

    public void OnPageAppearing()
    {
        // Each value is replaced only when its key is stored, so a region taken from the template
        // stays until a new pick exists; the as cast gives null for a non-Locality object.
        if (DataStorageSingleton.Instance.Get("Region") != null)
        {
            Region = DataStorageSingleton.Instance.Get("Region") as Locality;
        }
        if (DataStorageSingleton.Instance.Get("Locality") != null)
        {
            ChosenLocality = DataStorageSingleton.Instance.Get("Locality") as Locality;
        }
    }

    [RelayCommand]
    public async Task Back()
    {
        // Clears stored picks so they don't carry over to the next template opened.
        DataStorageSingleton.Instance.Pop("Locality");
        DataStorageSingleton.Instance.Pop("Region");
        await _navigationService.GoBackAsync(1);
    }

    [RelayCommand]
    public async Task SelectRegion()
    {
        await _navigationService.GoToAsync("RegionListPage");
    }

    [RelayCommand]
    public async Task SelectLocality()
    {
        // Locality choice depends on a region; with none, this command does nothing.
        if (Region != null)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>()
            {
                { "RegionId",Region.LocalityId.ToString() }
            };
            await _navigationService.GoToAsync("LocalityListPage", parameter);
        }
    }
    public async Task Saved(List<Prop> props, List<ServiceOrder> serviceOrders)
    {
        // An invalid field gives no props, an invalid amount no service orders: the user stays on
        // the page, and nothing is saved or paid.
        if (props == null || props.Count == 0 || serviceOrders.Count == 0) return;
        // Picks are cleared only once the input has passed validation.
        DataStorageSingleton.Instance.Pop("Locality");
        DataStorageSingleton.Instance.Pop("Region");
        // With no loaded template, the method stops here: the picks are cleared but nothing is
        // stored.
        if (Template == null) return;
        Template.ServiceOrders = serviceOrders;
        if (props != null && Template != null) { IsBusy = true; await _service.UpdateTemplate(props, Template, CustomizedProps); IsBusy = false; }

        // Save goes back after the update; the form values in templateProps and Amount are still
        // cleared afterwards.
        if (Save)
        {
            await _navigationService.GoBackAsync(1);
        }

        // Each service order becomes one beneficiary (Key = ServiceId, Value = ServiceName) with
        // its amount, so two orders give two rows on the invoice form.
        if (NoSave)
        {
            var beneficiaries = new List<BeneficiaryAmount>();
            foreach (var item in Template.ServiceOrders)
            {
                BeneficiaryAmount beneficiaryAmount = new BeneficiaryAmount()
                {
                    Beneficiary = new Beneficiary()
                    {
                        Key = item.ServiceId,
                        Value = item.ServiceName
                    },
                    Amount = item.Amount
                };
                beneficiaries.Add(beneficiaryAmount);
            }
            Dictionary<string, object> keyValues = new Dictionary<string, object>()
            {
                { "Beneficiaries", beneficiaries },
                { "Service",new ServiceModel()
                {
                    Icon= Template.ServiceIcon,
                    ServiceID=Template.ServiceId,
                    ServiceProviderName = new LocalizedObject()
                    {
                        Romanian=Template.ServiceProviderName
                    },
                    Name=new LocalizedObject()
                    {
                        Romanian=Template.ServiceName
                    }
                } },
                {"Steps",1},
                {"Properties",props},
                {"LocalityName",ChosenLocality?.Name},
                {"RegionName", Region?.Name}
            };
            await _navigationService.GoToAsync("FormInvoicePage", keyValues);
        }
        DataStorageSingleton.Instance.Pop("templateProps");
        DataStorageSingleton.Instance.Pop("Amount");
    }

    [RelayCommand]
    public void PayNowButtonClicked()
    {
        // The page must assign OnSaveClicked before this command runs.
        OnSaveClicked.Invoke(true);
    }

    [RelayCommand]
    public void SaveClicked()
    {
        // For example, Save false and NoSave true become Save true and NoSave false.
        Save = !Save;
        NoSave = !Save;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("templateID"))
        {
            // Once a template is loaded, a further call with "templateID" neither refetches it nor
            // overwrites edits.
            if (Template is not null) return;
            TemplateID = (string)query["templateID"];
            CustomProperties = new List<InvoiceProperty>();
            // The work runs off the calling thread, so this method returns before the template
            // arrives; all results come through properties and OnTemplateFetched.
            Task.Run(async () =>
            {
                string name = await SecureStorage.GetAsync("nameIdentifier");
                Idnp = name;
                string firstName = await SecureStorage.GetAsync("firstName");
                string lastName = await SecureStorage.GetAsync("lastName");
                // A null first or last name joins as an empty string, giving a stray space.
                CustomerName = firstName + " " + lastName;
                IsBusy = true;
                RequestResult<PaymentTemplate> result = await _service.GetTemplateById(TemplateID);
                if (result != null && result.data != null)
                {
                    Template = result.data;
                    Total = Template.Amount.ToString();
                    foreach (var customProp in Template.InvoiceProperties)
                    {
                        // A region picked earlier, or already set by the pages, takes priority
                        // over the template's stored names.
                        if (customProp.Type == "locality" && Region == null)
                        {
                            Region = new Locality() { Name = Template.RegionName };
                            ChosenLocality = new Locality() { Name = Template.LocalityName };
                        }
                        if (customProp.Type == "CustomizedSelect")
                            CustomProperties.Add(customProp);
                    }
                    IsBusy = false;
                    ShowTemplate = true;
                }
                // Also clears the busy flag when the fetch returned no data.
                IsBusy = false;
                // The list fills only when a template was loaded, so Template is set inside this
                // block.
                if (CustomProperties.Count > 0)
                {
                    IsBusy = true;
                    RequestResult<List<CustomizedProp>> response = await _formsService.GetPropCustomizedObject(Template.ServiceId);
                    if (response != null && response.data != null)
                    {
                        // Keeps the first item of each Type: items of types A, A, B give two
                        // generated properties, A and B.
                        var result1 = response.data.GroupBy(x => x.Type).Where(g => g.Any()).SelectMany(g => g.Take(1)).ToList();
                        foreach (var item in result1)
                        {
                            var prop = new InvoiceProperty();
                            var typeDisplay = _localizationResourceManager[item.Type];
                            // Falls back to the raw type when the resource lookup is empty.
                            prop.DisplayName = string.IsNullOrEmpty(typeDisplay) ? item.Type : typeDisplay;
                            prop.DisplayOrder = CustomProperties.First().DisplayOrder;
                            // First requires CustomSelectList to hold an entry for every type
                            // returned here, or it throws.
                            prop.Value = Template.CustomSelectList.First(obj => obj.Type == item.Type).Value;
                            prop.Type = "selected";
                            prop.CustomType = item.Type;
                            prop.MainProp = CustomProperties.First();
                            // The picker offers every item of this type, not only the first one
                            // kept above.
                            prop.ListToSelect = response.data.Where(obj => obj.Type == item.Type).ToList();
                            Template.InvoiceProperties.Add(prop);
                        }
                    }
                    IsBusy = false;
                }
                // Runs even when the fetch failed, in which case the handler receives a null
                // template.
                OnTemplateFetched.Invoke(Template);
                return;
            });

        }
    }
}
