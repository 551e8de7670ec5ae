/*
 * Takes the eligible companies, lets the user pick one and type an e-mail and telephone, and opens
 * the next step only when Validate passes. A change of company, e-mail or telephone each runs
 * Validate again. The chosen company and the trimmed contacts go on to the bills page.
 */
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Compensation.Models;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Compensation.ViewModels
{
    /// <summary>
    /// Step 1 of the claim: the company that claims, with the e-mail and telephone to contact it.
    /// </summary>
    public partial class CompensationCompanyInformationViewModel : BaseViewModel, IQueryAttributable
    {
        private readonly INavigationService _navigationService;

        [ObservableProperty] private ObservableCollection<Company> _companies = new ObservableCollection<Company>();
        [ObservableProperty] private Company _selectedCompany;
        [ObservableProperty] private string _email;
        [ObservableProperty] private string _phoneNumber;
        [ObservableProperty] private bool _isButtonAvailable;

        public CompensationCompanyInformationViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        /// <summary>
        /// "companies" holds the eligible companies; the first is selected until the user picks another.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Without "companies", the list and the selection stay as they were.
            if (query.TryGetValue("companies", out var companies))
            {
                Companies = new ObservableCollection<Company>((List<Company>)companies);
                SelectedCompany = Companies.FirstOrDefault();
                Validate();
            }
        }

        partial void OnSelectedCompanyChanged(Company value) => Validate();

        [RelayCommand]
        private void EmailInputTextChanged(string text)
        {
            Email = text;
            Validate();
        }

        [RelayCommand]
        private void PhoneInputTextChanged(string text)
        {
            PhoneNumber = text;
            Validate();
        }

        /// <summary>
        /// The next step opens for a selected company, a well-formed e-mail and a telephone number.
        /// </summary>
        private void Validate()
        {
            IsButtonAvailable = SelectedCompany != null
                && !string.IsNullOrWhiteSpace(Email) && Regex.IsMatch(Email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$")
                && !string.IsNullOrWhiteSpace(PhoneNumber);
        }

        [RelayCommand]
        private async Task NextStep()
        {
            // The command has no CanExecute, so this flag is its only guard.
            if (!IsButtonAvailable)
            {
                return;
            }

            // Email and PhoneNumber can't be null here, because IsButtonAvailable required both to
            // be non-blank.
            await _navigationService.GoToAsync("CompensationBillsPage", new Dictionary<string, object>
            {
                ["company"] = SelectedCompany,
                ["email"] = Email.Trim(),
                ["phoneNumber"] = PhoneNumber.Trim()
            }, true);
        }

        [RelayCommand]
        private async Task Close()
        {
            await _navigationService.GoBackAsync(1, true);
        }
    }
}
