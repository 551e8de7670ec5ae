using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Models.Templates;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.Payments.ViewModels.Templates;

/// <summary>
/// Edits a saved template: its name, values and amounts, loaded as for paying from it; Save stores
/// them and goes back, with no payment.
/// </summary>
public partial class TemplatesEditViewModel : TemplatesDetailsViewModel
{
    private readonly INavigationService _navigationService;
    private readonly PaymentsTemplatesService _templatesService = new PaymentsTemplatesService();

    /// <summary>
    /// The loaded values count as valid; each field's listener updates its flag after an edit.
    /// </summary>
    public bool idnpValid = true, nameIsValid = true, amountIsValid = true;

    public TemplatesEditViewModel(INavigationService navigationService, ILocalizationResourceManager localizationResourceManager)
        : base(navigationService, localizationResourceManager)
    {
        _navigationService = navigationService;
    }

    public void CheckClickableButton() =>
        EnableContinue = idnpValid && nameIsValid && amountIsValid && !string.IsNullOrWhiteSpace(Template?.TemplateName);

    [RelayCommand]
    public void Template_name_changed(string text)
    {
        if (Template == null)
            return;
        Template.TemplateName = text;
        CheckClickableButton();
    }

    [RelayCommand]
    public void SaveButtonClicked() => OnSaveClicked?.Invoke(true);

    /// <summary>
    /// Stores the edited template; fields that did not validate give no values, and nothing is sent.
    /// </summary>
    public new async Task Saved(List<Prop> props, List<ServiceOrder> serviceOrders)
    {
        if (props == null || props.Count == 0 || Template == null)
            return;
        Template.ServiceOrders = serviceOrders;
        IsBusy = true;
        var result = await _templatesService.UpdateTemplate(props, Template, CustomizedProps);
        IsBusy = false;
        if (result?.data == null)
            return;
        DataStorageSingleton.Instance.Pop("Locality");
        DataStorageSingleton.Instance.Pop("Region");
        await _navigationService.GoBackAsync(1);
    }
}
