/*
 * Reads the user's first name and identifier from secure storage, fetches the voucher value
 * through the voucher service, and reports it via OnVoucherFetched; commands navigate back or open
 * the voucher website.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Models;
using ZALREVIA.Payments.Network;
using ZALREVIA.Payments.Views.Payments;
using ZALREVIA.Shared.Interfaces;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;
namespace ZALREVIA.Payments.ViewModels
{
    public partial class VoucherCulturalViewModel : Shared.ViewModels.BaseViewModel
    {
        private readonly INavigationService _navigationService;
        private VoucherService _service = new VoucherService();
        public Action<VoucherValueModel> OnVoucherFetched;

        public VoucherCulturalViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            // Not awaited, so the constructor returns before the fetch finishes and the result
            // arrives later through OnVoucherFetched.
            GetVoucher();
        }
        [ObservableProperty]
        private string firstName;
        [RelayCommand]
        async Task Back()
        {
            await _navigationService.GoBackAsync(levels: 1, animate: true);
        }
        async Task GetVoucher()
        {
            FirstName = await Microsoft.Maui.Storage.SecureStorage.GetAsync("firstName") ?? string.Empty;

            // IsBusy covers only the identifier read and the service lookup, not the name read.
            IsBusy = true;

            string idnp = await Microsoft.Maui.Storage.SecureStorage.GetAsync("nameIdentifier");
            var result = await _service.GetVoucherValue(idnp);
            IsBusy = false;
            // Passes the response's data, or null when either the response or its data is missing.
            OnVoucherFetched.Invoke(result !=null && result.data != null ? result.data : null);
        }

         
        [RelayCommand]
        async Task GoToVoucherCulturalPage()
        {
            // The link and title keys are passed as navigation parameters to the WebViewPage
            // route.
            await _navigationService.GoToAsync("WebViewPage", new Dictionary<string, object> { { "link", "https://vouchercultural.md/" }, { "title", "Voucher Cultural" } });
        }
    }
}
