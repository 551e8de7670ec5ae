/*
 * Takes the claim collected by the earlier steps as navigation parameters, loads the company's
 * bank accounts and checks the account choice and the other-aid answer before passing everything
 * on to the confirmation page. ApplyQueryAttributes has to run before GetIbanList, because the
 * account request uses CurrentCompany.Idno. Until then the company is a placeholder with an empty
 * name and IDNP. The chosen account is kept as the IsSelected flag on the Iban items, and Validate
 * copies it into SelectedIban each time it runs.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Compensation.Models;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Networking.Models.Compensations.ResponseModels;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Compensation.ViewModels
{
    /// <summary>
    /// Step 3 of the claim: the company's account for the payment, and whether the company had
    /// other aid (and how much).
    /// </summary>
    public partial class CompensationAccountsViewModel : BaseViewModel, IQueryAttributable
    {
        private readonly INavigationService _navigationService;
        private readonly DashboardApiService _dashboardService;

        private string _email;
        private string _phoneNumber;
        /// <summary>
        /// The bills from step 2 are kept here only to be passed on unchanged to the confirmation
        /// page.
        /// </summary>
        private List<CompensationInvoice> _defaultBills = new List<CompensationInvoice>();
        private List<Bill> _customBills = new List<Bill>();

        /// <summary>
        /// This placeholder keeps bindings and Validate from reading a null company before the
        /// query arrives.
        /// </summary>
        [ObservableProperty] private Company _currentCompany = new Company { Name = "", Idno = "" };
        [ObservableProperty] private ObservableCollection<Iban> _ibans = new ObservableCollection<Iban>();
        [ObservableProperty] private Iban _selectedIban;
        /// <summary>
        /// The answer "no other aid"; OtherAid is the other answer, which asks for the amount.
        /// </summary>
        [ObservableProperty] private bool _aidRequired;
        [ObservableProperty] private bool _otherAid;
        [ObservableProperty] private string _aidAmount;
        [ObservableProperty] private bool _isValid;

        public CompensationAccountsViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            _dashboardService = new DashboardApiService();
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Each key is optional, and a missing key keeps the earlier value. A value of another
            // type makes its cast throw.
            if (query.TryGetValue("company", out var company))
            {
                CurrentCompany = (Company)company;
            }

            if (query.TryGetValue("email", out var email))
            {
                _email = (string)email;
            }

            if (query.TryGetValue("phoneNumber", out var phone))
            {
                _phoneNumber = (string)phone;
            }

            if (query.TryGetValue("defaultBills", out var defaultBills))
            {
                _defaultBills = (List<CompensationInvoice>)defaultBills;
            }

            if (query.TryGetValue("customBills", out var customBills))
            {
                _customBills = (List<Bill>)customBills;
            }
        }

        /// <summary>
        /// The company's bank accounts; a failed request leaves the list empty.
        /// </summary>
        public async Task GetIbanList()
        {
            var response = await _dashboardService.GetCompensationBankAccounts(CurrentCompany.Idno);
            // A null response or null data gives an empty list. SelectedIban is then null, so the
            // step stays invalid.
            Ibans = new ObservableCollection<Iban>((response?.data ?? new List<CompensationIbanResponse>())
                .Select(account => new Iban { IbanNumber = account.Number, BankCode = account.BankCode }));
            Validate();
        }

        partial void OnAidAmountChanged(string value) => Validate();

        /// <summary>
        /// Valid with a chosen account, an answer about other aid when the company is asked for
        /// one, and a positive amount when it had other aid.
        /// </summary>
        [RelayCommand]
        public void Validate()
        {
            SelectedIban = Ibans.FirstOrDefault(i => i.IsSelected);
            // Example: a company that is asked for other aid, with OtherAid set and AidAmount "0",
            // fails because the amount must be above zero, and "abc" fails the parse. When the
            // company is not asked, neither answer is needed.
            IsValid = SelectedIban != null
                && (!CurrentCompany.AskForAdditionalAid || AidRequired || OtherAid)
                && (!OtherAid || decimal.TryParse(AidAmount, out var amount) && amount > 0);
        }

        [RelayCommand]
        private async Task NextStep()
        {
            // Validate runs again because ticking an Iban changes a plain property that raises no
            // change event. Without this call, SelectedIban could be out of date.
            Validate();
            if (!IsValid)
            {
                return;
            }

            // The amount is sent only with the other-aid answer, so an amount typed before
            // switching to "no other aid" is dropped.
            await _navigationService.GoToAsync("CompensationConfirmationPage", new Dictionary<string, object>
            {
                ["company"] = CurrentCompany,
                ["iban"] = SelectedIban,
                ["defaultBills"] = _defaultBills,
                ["customBills"] = _customBills,
                ["email"] = _email,
                ["phoneNumber"] = _phoneNumber,
                ["otherAid"] = OtherAid,
                ["aidAmount"] = OtherAid ? AidAmount : ""
            }, true);
        }

        [RelayCommand]
        private async Task Close()
        {
            await _navigationService.GoBackAsync(1, true);
        }
    }
}
