/*
 * Turns the invoices from the company's eligibility check into a tickable list, keeps a numbered
 * list of bills the user adds by hand, and passes the company, the contacts and both sets of bills
 * to the accounts step. NextStepCommand can run only when HasBills is true. The collections do not
 * re-check that on their own, so CheckBills has to run after every tick, add or remove to refresh
 * the button.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Compensation.Models;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Networking.Models.Compensations.ResponseModels;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Compensation.ViewModels
{
    /// <summary>
    /// Step 2 of the claim: the invoices the eligibility check offers (ticked to claim them) and
    /// the ones the user adds by hand.
    /// </summary>
    public partial class CompensationBillsViewModel : BaseViewModel, IQueryAttributable
    {
        private readonly INavigationService _navigationService;

        private Company _company;
        private string _email;
        private string _phoneNumber;

        public ObservableCollection<DefaultBill> DefaultBills { get; } = new ObservableCollection<DefaultBill>();
        public ObservableCollection<Bill> CustomBills { get; } = new ObservableCollection<Bill>();

        public CompensationBillsViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("company", out var company))
            {
                _company = (Company)company;
                // The list is cleared first so that passing the company again does not duplicate
                // the offered invoices. A null Invoices list gives no offered bills.
                DefaultBills.Clear();
                foreach (var invoice in _company.Invoices ?? new List<CompensationInvoice>())
                {
                    DefaultBills.Add(new DefaultBill { InvoiceNumber = invoice.InvoiceNumber, CustomerNumber = invoice.CustomerNumber });
                }
            }

            if (query.TryGetValue("email", out var email))
            {
                _email = (string)email;
            }

            if (query.TryGetValue("phoneNumber", out var phone))
            {
                _phoneNumber = (string)phone;
            }

            // This runs even when no key was given, so the button state matches the current lists.
            CheckBills();
        }

        /// <summary>
        /// Runs on every tick or untick: the next step opens once at least one invoice is claimed.
        /// </summary>
        [RelayCommand]
        private void CheckBills()
        {
            NextStepCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Example: no offered invoice ticked and one bill added gives true, and so does one ticked
        /// invoice with no added bills.
        /// </summary>
        private bool HasBills() => DefaultBills.Any(b => b.IsSelected) || CustomBills.Count > 0;

        [RelayCommand]
        private void AddBill()
        {
            // The new bill's place is the count plus one, so with two bills already listed it gets
            // number 3.
            CustomBills.Add(new Bill { Number = CustomBills.Count + 1 });
            CheckBills();
        }

        /// <summary>
        /// The bills after the removed one move up a place.
        /// </summary>
        public void RemoveBill(Bill bill)
        {
            CustomBills.Remove(bill);
            // Removing bill 2 of 3 turns the old bill 3 into bill 2. A bill that is not in the
            // list leaves the numbers as they were.
            for (int i = 0; i < CustomBills.Count; i++)
            {
                CustomBills[i].Number = i + 1;
            }
            CheckBills();
        }

        /// <summary>
        /// An added bill needs its invoice number and its issue date as "dd.MM.yyyy".
        /// </summary>
        [RelayCommand(CanExecute = nameof(HasBills))]
        private async Task NextStep()
        {
            // Only added bills are checked here. Because the format is exact, "03.05.2024" passes
            // but "3.5.2024" fails. The customer number, quantity and voltage type are not
            // checked.
            if (CustomBills.Any(b => string.IsNullOrWhiteSpace(b.Id)
                || !DateTime.TryParseExact(b.Date, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out _)))
            {
                await _navigationService.OpenNativeAlertAsync(Translations.Error, Translations.DefaultTextError, Translations.Continue);
                return;
            }

            // Only ticked offered invoices go on, turned back into CompensationInvoice. ToList
            // gives a new list that holds the same Bill objects.
            await _navigationService.GoToAsync("CompensationAccountsPage", new Dictionary<string, object>
            {
                ["company"] = _company,
                ["email"] = _email,
                ["phoneNumber"] = _phoneNumber,
                ["defaultBills"] = DefaultBills.Where(b => b.IsSelected)
                    .Select(b => new CompensationInvoice { InvoiceNumber = b.InvoiceNumber, CustomerNumber = b.CustomerNumber }).ToList(),
                ["customBills"] = CustomBills.ToList()
            }, true);
        }

        [RelayCommand]
        private async Task Close()
        {
            await _navigationService.GoBackAsync(1, true);
        }
    }
}
