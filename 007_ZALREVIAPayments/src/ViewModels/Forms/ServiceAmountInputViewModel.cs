/*
 * Holds only navigation for the amount entry screen; Back pops the modal stack instead of going
 * back in the regular navigation stack.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Payments.ViewModels.Forms;

public partial class ServiceAmountInputViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;

    public ServiceAmountInputViewModel(INavigationService navigation)
    {
        _navigationService = navigation;
    }

    [RelayCommand]
    public async Task Back()
    {
        await _navigationService.PopModalAsync();
    }
}
