/*
 * Binds the page to the view model it is given, hands bill deletions to that view model, and
 * writes a picked date onto the bill bound to the date picker.
 */
using ZALREVIA.Compensation.Models;
using ZALREVIA.Compensation.ViewModels;

namespace ZALREVIA.Compensation.Views
{
    public partial class CompensationBillsPage : ContentPage
    {
        private readonly CompensationBillsViewModel _viewModel;

        public CompensationBillsPage(CompensationBillsViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel;
            _viewModel = viewModel;
        }

        private void OnBillDeleted(Bill bill)
        {
            _viewModel.RemoveBill(bill);
        }

        private void FromDatePicker_OnDateSelected(object? sender, DateChangedEventArgs e)
        {
            // Acts only when the sender is that picker bound to a Bill.
            if (sender is MyData.Src.Components.Borderless.BorderlessDatePicker { BindingContext: Bill bill })
            {
                // A null NewDate clears Date.
                bill.Date = e.NewDate?.ToString("dd.MM.yyyy");
            }
        }
    }
}
