/*
 * Backs the pension calculator page. It takes a social security transaction model from the
 * navigation query and collects three typed inputs: the contribution period until 1999, the
 * potential contribution period and the salary. The text-changed commands store the raw text and
 * re-run validation, which sets ButtonClickable. CalculateButtonClicked parses the stored text,
 * calls CalculatorPensionService and then either fills the result fields or shows the returned
 * error text in a popup.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.ApiServices;
using ZALREVIA.MyData.Src.Models.SocialSecurity;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.Controls;

namespace ZALREVIA.MyData.Src.Views.PensionCalculator
{
    public partial class PensionCalculatorViewModel : BaseViewModel, IQueryAttributable
    {
        private readonly INavigationService _navigationService;
        private CalculatorPensionService _service = new();

        #region Observable attributes start

        [ObservableProperty] private SocialSecurityTransactionModel? model;

        [ObservableProperty] private bool buttonClickable;

        [ObservableProperty] private bool isRequestOngoing;

        /// <summary>
        /// Result fields show "-" until a successful calculation fills them.
        /// </summary>
        [ObservableProperty] private string datePension = "-";
        [ObservableProperty] private string stageQuantum = "-";
        [ObservableProperty] private string averageMonthly = "-";
        [ObservableProperty] private string stageQuantumAfter1999 = "-";
        [ObservableProperty] private string calculatedPensionSum = "-";
        /// <summary>
        /// Raw input texts, not observable. Only the text-changed commands write them, and a newly
        /// received Model clears them.
        /// </summary>
        private string contributionPeriodUntil1999 = "";
        private string potentialContributionPeriod = "";
        private string salary = "";

        #endregion

        public PensionCalculatorViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        #region IQueryAttributable methods

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.ContainsKey("Model"))
            {
                Model = (SocialSecurityTransactionModel)query["Model"];
                // Clearing the inputs for each new Model makes the check below disable the button
                // until all three are typed again. Result fields from an earlier calculation are
                // left as they were.
                contributionPeriodUntil1999 = "";
                potentialContributionPeriod = "";
                salary = "";
                CheckTheAvailableButton();
            }
        }

        #endregion

        #region Commands start

        [RelayCommand]
        public async Task GoBack()
        {
            await _navigationService.GoBackAsync(1, true);
        }

        [RelayCommand]
        public void ContributionPeriodUntil1999TextChanged(string text)
        {
            contributionPeriodUntil1999 = text;
            CheckTheAvailableButton();
        }

        [RelayCommand]
        public void PotentialContributionPeriodTextChanged(string text)
        {
            potentialContributionPeriod = text;
            CheckTheAvailableButton();
        }

        [RelayCommand]
        public void SalaryInMDLTextChanged(string text)
        {
            salary = text;
            CheckTheAvailableButton();
        }

        [RelayCommand]
        public async Task CalculateButtonClicked()
        {
            IsRequestOngoing = true;
            // Both periods are parsed as double. Salary is parsed as decimal and cast to int,
            // which truncates, so 4500.75 is sent as 4500.
            var result = await _service.CalculatePension((double.Parse(contributionPeriodUntil1999)), (double.Parse(potentialContributionPeriod)), ((int)decimal.Parse(salary)));
            // A null result or null data changes no displayed value and only clears the busy flag.
            if (result is not null && result.data is not null)
            {
                // An ErrorCode of null or 0 counts as success. Any other code shows ErrorText in a
                // popup instead.
                if (result.data.ErrorCode is null or 0)
                {
                    // The date is formatted as day.month.year, for example 05.03.2031.
                    DatePension = result.data.PensionDate.ToString("dd.MM.yyyy");
                    StageQuantum = ParsersUtils.FormatDouble(result.data.TotalContributionPeriod);
                    AverageMonthly = ParsersUtils.FormatDouble(result.data.AverageMonthlyIncome);
                    StageQuantumAfter1999 = ParsersUtils.FormatDouble(result.data.ContributionPeriod);
                    CalculatedPensionSum = ParsersUtils.FormatDouble(result.data.PensionQuantum);
                }
                else
                {
                    await _navigationService.OpenSimpleConfirmationPopupAsync(Translations.Attention, "OK", Translations.Cancel, false, result.data.ErrorText, true);
                }
            }
            IsRequestOngoing = false;
        }

        private void CheckTheAvailableButton()
        {
            // The button can only be enabled when all three inputs are non-empty.
            if (!string.IsNullOrEmpty(contributionPeriodUntil1999) && !string.IsNullOrEmpty(potentialContributionPeriod) && !string.IsNullOrEmpty(salary))
            {
                // Periods must contain no '.' or ','. Salary must parse as a non-negative decimal.
                // For example, "12", "30" and "4500" enable the button, "12.5" disables it, and a
                // salary of "-1" disables it.
                if (contributionPeriodUntil1999.Contains(@".") || contributionPeriodUntil1999.Contains(@",") || potentialContributionPeriod.Contains(@".") || potentialContributionPeriod.Contains(@",") || !decimal.TryParse(salary, out decimal parsedValue) || parsedValue < 0)
                {
                    ButtonClickable = false;
                    return;
                }
                ButtonClickable = true;
                return;
            }
            // Reached when any input is empty.
            ButtonClickable = false;
        }
        #endregion
    }
}
