/*
 * Drives the add or edit page of a receiving account. ApplyQueryAttributes picks the mode and the
 * account type, then starts LoadIbans without awaiting it. The employer and the social service are
 * chosen on their own pages and come back through DataStorageSingleton when this page reappears.
 * The employer's services and the accounts are chosen on sheets the page opens through the four
 * delegates. Each choice calls Validate, which keeps IsSaveEnabled in step with the three choices;
 * saving posts to BankAccountService, stores the toast text and goes back.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Enums;
using ZALREVIA.Payments.Models;
using ZALREVIA.Payments.Models.PaymentsHistory;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Payments.ViewModels.BankAccounts;

/// <summary>
/// Adds an account that receives a salary (employer, its service, a card account) or a social
/// payment (service, any account), or moves an existing one ("model") to another account. The
/// result goes back to the accounts list as "ShowToast".
/// </summary>
public partial class BankAccountEditOrAddViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;
    private readonly BankAccountService _service = new BankAccountService();
    private AccountType _accountType;
    /// <summary>
    /// Non-null only in edit mode. Saving reads it to choose the toast text and how many pages to
    /// go back.
    /// </summary>
    private EnrollmentModel _editedModel;
    private List<IbanModel> _ibans = new List<IbanModel>();

    /// <summary>
    /// The page sets these to open and close its two sheets. It must assign them before SelectIban,
    /// IbanSelected, SelectSubService or SubServiceSelected run.
    /// </summary>
    public Func<Task> OpenIbanSheet, CloseIbanSheet, OpenSubServiceSheet, CloseSubServiceSheet;

    [ObservableProperty] string pageTitle = Translations.AddAccount;
    [ObservableProperty] string saveButtonText = Translations.Save;
    [ObservableProperty] bool showEdit;
    [ObservableProperty] bool showEditSalary;
    [ObservableProperty] bool showInstitutionDropdown;
    [ObservableProperty] bool showServiceDropdown = true;
    [ObservableProperty] bool showInstitutionError;
    [ObservableProperty] bool showPayinError;
    [ObservableProperty] bool showIbanError;
    [ObservableProperty] bool isSaveEnabled;
    [ObservableProperty] SalaryProviderModel institution;
    [ObservableProperty] PayinModel payin;
    [ObservableProperty] IbanModel iban;

    public ObservableCollection<IbanModel> IbanModels { get; } = new ObservableCollection<IbanModel>();
    public ObservableCollection<PayinModel> SubServiceModels { get; } = new ObservableCollection<PayinModel>();

    /// <summary>
    /// The page makes its own view model, which takes the app's navigation from the app's services.
    /// </summary>
    public BankAccountEditOrAddViewModel() : this(IPlatformApplication.Current.Services.GetRequiredService<INavigationService>())
    {
    }

    public BankAccountEditOrAddViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("model", out var model))
        {
            _editedModel = (EnrollmentModel)model;
            // The account type comes from the edited model. It decides both the account filter in
            // LoadIbans and which post SaveButtonClicked makes.
            _accountType = _editedModel.IsSalaryAccount ? AccountType.SalaryBankAccount : AccountType.SocialBankAccount;
            Institution = new SalaryProviderModel { Code = _editedModel.ParentCode, Name = _editedModel.ParentName };
            // Code and ServiceCode both take the model's ServiceCode.
            Payin = new PayinModel { Name = _editedModel.ServiceName, ServiceCode = _editedModel.ServiceCode, Code = _editedModel.ServiceCode };
            PageTitle = Translations.Edit;
            ShowEdit = true;
            ShowEditSalary = _editedModel.IsSalaryAccount;
            // In edit mode the service is kept as it is, and only the account is chosen again.
            ShowServiceDropdown = false;
        }
        else if (query.TryGetValue("AccountType", out var accountType))
        {
            _accountType = (AccountType)accountType;
            ShowInstitutionDropdown = _accountType == AccountType.SalaryBankAccount;
        }
        // Runs in both modes, and also when neither key is present, in which case _accountType
        // keeps its default, SalaryBankAccount. The task is not awaited, so the list fills in
        // later.
        _ = LoadIbans();
    }

    private async Task LoadIbans()
    {
        IsBusy = true;
        _ibans = (await _service.GetIbanList())?.data ?? new List<IbanModel>();
        IsBusy = false;
        IbanModels.Clear();
        // A salary account may use only accounts marked IsEligibleForSalary, while a social one
        // may use any account. For example, with A eligible and B not, salary lists only A and
        // social lists both. A null response leaves the list empty.
        foreach (var item in _ibans.Where(i => _accountType == AccountType.SocialBankAccount || i.IsEligibleForSalary))
            IbanModels.Add(item);
    }

    /// <summary>
    /// Takes the employer or the social service picked on their lists.
    /// </summary>
    public void OnPageAppearing()
    {
        if (DataStorageSingleton.Instance.Pop("SalaryProvider") is SalaryProviderModel provider)
        {
            Institution = provider;
            // A newly picked employer clears the service, because a salary service comes from one
            // employer's Services.
            Payin = null;
        }
        if (DataStorageSingleton.Instance.Pop("Payin") is PayinModel payin)
            Payin = payin;
        // Recomputes IsSaveEnabled without showing any error message.
        Validate(false);
    }

    /// <summary>
    /// Errors appear only when showErrors is true, but IsSaveEnabled is recomputed on every call.
    /// Example: a social account with a service and no account gives institutionOk true and returns
    /// false; with showErrors set, only ShowIbanError turns on.
    /// </summary>
    private bool Validate(bool showErrors)
    {
        var institutionOk = _accountType == AccountType.SocialBankAccount || Institution != null;
        ShowInstitutionError = showErrors && !institutionOk;
        ShowPayinError = showErrors && Payin == null;
        ShowIbanError = showErrors && Iban == null;
        IsSaveEnabled = institutionOk && Payin != null && Iban != null;
        return IsSaveEnabled;
    }

    [RelayCommand]
    public async Task SelectService() => await _navigationService.GoToAsync("SalaryProvidersPage");

    /// <summary>
    /// A salary's service is one of the employer's, from a sheet; a social service comes from its list.
    /// </summary>
    [RelayCommand]
    public async Task SelectSubService()
    {
        // A social service is picked on PayinsPage and comes back under "Payin" in
        // OnPageAppearing.
        if (_accountType == AccountType.SocialBankAccount)
        {
            await _navigationService.GoToAsync("PayinsPage");
            return;
        }
        if (Institution == null)
        {
            ShowInstitutionError = true;
            return;
        }
        SubServiceModels.Clear();
        // An employer whose Services is null gives an empty sheet.
        foreach (var item in Institution.Services ?? new List<PayinModel>())
            SubServiceModels.Add(item);
        await OpenSubServiceSheet();
    }

    [RelayCommand]
    public async Task SubServiceSelected(PayinModel model)
    {
        Payin = model;
        Validate(false);
        await CloseSubServiceSheet();
    }

    [RelayCommand]
    public async Task SelectIban() => await OpenIbanSheet();

    [RelayCommand]
    public async Task IbanSelected(IbanModel model)
    {
        Iban = model;
        Validate(false);
        await CloseIbanSheet();
    }

    [RelayCommand]
    public async Task SaveButtonClicked()
    {
        if (!Validate(true))
            return;
        IsBusy = true;
        // A salary save posts the employer's code along with the service and the account; a social
        // save posts only the service and the account.
        var saved = _accountType == AccountType.SalaryBankAccount
            ? await _service.PostSalaryBankAccount(Payin, Institution.Code, Iban)
            : await _service.PostEnrollment(Payin, Iban);
        IsBusy = false;
        // "failed" marks a failed save. Otherwise the stored text is the message for an update or
        // for an addition.
        DataStorageSingleton.Instance.Put("ShowToast", !saved ? "failed" : _editedModel != null ? Translations.Updated : Translations.AddedSuccessfully);
        // In edit mode this page was opened from the details page, so going back two pages skips
        // that page as well.
        await _navigationService.GoBackAsync(_editedModel != null ? 2 : 1, true);
    }

    [RelayCommand]
    public async Task Back() => await _navigationService.GoBackAsync(1, true);
}
