/*
 * View model for a page that shows one pay-in history record. The navigation query delivers the
 * record, which the page then binds to. Back returns to the page that opened it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Models.PaymentsHistory;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Payments.ViewModels.PaymentsHistory
{
    public partial class PayInInvoiceDetailsViewModel : BaseViewModel, IQueryAttributable
    {
        readonly INavigationService _navigationService;

        #region Observable binded

        /// <summary>
        /// The generated PayinModel property raises change notifications, so the bound page updates
        /// when ApplyQueryAttributes sets it.
        /// </summary>
        [ObservableProperty]
        PayinHistoryModel payinModel;

        #endregion

        #region Constructor

        public PayInInvoiceDetailsViewModel(INavigationService navigation)
        {
            _navigationService = navigation;
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Without the key, PayinModel keeps its current value, which is null until it is first
            // set.
            if (query.ContainsKey("PayinModel"))
            {
                // The direct cast throws InvalidCastException if the value stored under the key is
                // not a PayinHistoryModel.
                PayinModel = (PayinHistoryModel)query["PayinModel"];
            }
        }

        #endregion


        #region Page Commands

        [RelayCommand]
        public async Task Back()
        {
            // Goes back exactly one page.
            await _navigationService.GoBackAsync(1, true);
        }

        #endregion
    }
}
