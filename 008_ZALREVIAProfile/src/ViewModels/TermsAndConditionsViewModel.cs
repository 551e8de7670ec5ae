/*
 * Supplies the terms and conditions page with one command that returns to the previous page
 * through the navigation service.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using System;
using System.Threading.Tasks;

namespace ZALREVIA.Profile.ViewModels
{
    public partial class TermsAndConditionsViewModel : BaseViewModel
    {
        private INavigationService _navigationService;

        public TermsAndConditionsViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        [RelayCommand]
        async Task GoBack()
        {
            await _navigationService.GoBackAsync(1, true);
        }
    }
}
