/*
 * View model for a page shown modally whose only action is Back, which asks the injected
 * navigation service to pop the current modal page.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Payments.ViewModels.PaymentsHistory
{
    public partial class HistoryTimePickerViewModel : BaseViewModel
    {
        readonly INavigationService _navigationService;
        #region Constructor
        public HistoryTimePickerViewModel(INavigationService navigation)
        {
            _navigationService = navigation;
        }
        #endregion

        #region Page Commands 

        [RelayCommand]
        public async Task Back()
        {
            // Pops a modal page, so this page has to have been pushed modally; true is passed
            // through to the navigation service.
            await _navigationService.PopModalAsync(true);
        }

        #endregion
    }
}
