/*
 * Turns a compensation application, received as a navigation parameter, into the text the details
 * page binds to: a formatted request date, a comma-joined list of invoice numbers, the calculated
 * amount with an " MDL" suffix, and a cause that is shown only when the application has a
 * non-empty status reason. Close pops this page off the navigation stack.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using ZALREVIA.Shared.I18n;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.MyData.Models;
using ZALREVIA.Shared.Networking.ServiceModels.Requests;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Networking.Models.Compensations.ResponseModels;
using ZALREVIA.Shared.Networking.Models.Compensations.RequestModels;
using ZALREVIA.Shared.Networking.Models.Compensations;
using ZALREVIA.Shared.Networking.Models;
using ZALREVIA.Compensation.Models;

namespace ZALREVIA.Compensation.ViewModels
{
    using System.Collections.Generic;
    using Microsoft.Maui.Controls;

    public partial class CompensationDetailsViewModel : BaseViewModel, IQueryAttributable
    {
        #region Fields

        private readonly INavigationService _navigationService;

        /// <summary>
        /// ObservableProperty generates a public property (Application, FormattedDate and so on)
        /// that raises change notification, so setting the property rather than the field updates
        /// the bound page.
        /// </summary>
        [ObservableProperty]
        private CompensationItem _application;

        [ObservableProperty]
        private string _formattedDate;

        [ObservableProperty]
        private string _billsList;

        [ObservableProperty]
        private string _quantum;

        [ObservableProperty]
        private string _cause;

        [ObservableProperty]
        private bool _causeVisible;

        #endregion


        #region Constructor
        public CompensationDetailsViewModel(INavigationService navigationService)
        {

            _navigationService = navigationService;
            // The fields start out non-null so bindings have values before ApplyQueryAttributes
            // runs.
            _application = new CompensationItem();
            _formattedDate = "";
            _billsList = "";
            _quantum = "";
            _cause = "";
        }
        #endregion

        #region Parameters
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Only the "application" key is read; without it every property keeps its previous
            // value, and a value of another type makes the cast throw.
            if (query.TryGetValue("application", out var applicationObj))
            {
                Application = (CompensationItem)applicationObj;
                // The day and month are zero-padded and dot-separated, so the ninth day of the
                // third month shows as 09.03 followed by the four-digit year.
                FormattedDate = Application.RequestedDate.ToString("dd.MM.yyyy");
                // Invoices numbered A1 and B2 give "A1, B2"; an empty invoice list gives an empty
                // string.
                BillsList = string.Join(", ", Application.Invoices.Select(x=>x.InvoiceNumber).ToList());
                Quantum = Application.CalculatedCompensation.ToString() + " MDL";
                if (!string.IsNullOrEmpty(Application.StatusReason))
                {
                    Cause = Application.StatusReason;
                    CauseVisible = true;
                }
                else
                {
                    // Cause is not reset here, so it keeps its earlier text but stays hidden.
                    CauseVisible = false;
                }
            }
        }
        #endregion

        #region Commands

        [RelayCommand]
        private async Task Close()
        {
            await _navigationService.GoBackAsync(1, true);
        }
        #endregion
    }

}
