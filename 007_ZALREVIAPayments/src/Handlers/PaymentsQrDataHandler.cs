/*
 * Turns scanned QR text into an invoice id and opens the invoice details page for it. CanHandle
 * accepts only text starting with the app's invoice scheme or the mpay QR pay URL on its test or
 * production host; HandleAsync extracts the id and navigates through the injected navigation
 * service.
 */
using ZALREVIA.Shared.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZALREVIA.Payments.Handlers
{
    public class PaymentsQrDataHandler : IQrDataHandler
    {
        private readonly INavigationService _navigationService;

        public PaymentsQrDataHandler(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public bool CanHandle(string qrData)
        {
            if (qrData.StartsWith("zalrevia://invoices/"))
            {
                return true;
            }

            // Both hosts must match exactly, including the "?code=" query start.
            if (qrData.StartsWith("https://testmpay.gov.md/qr/pay?code=") || qrData.StartsWith("https://mpay.gov.md/qr/pay?code="))
            {
                return true;
            }

            return false;
        }

        public async Task HandleAsync(string qrData)
        {
            var data = string.Empty;

            if (qrData.Contains("zalrevia"))
            {
                data = qrData.Substring("zalrevia://invoices/".Length);
            }
            else
            {
                // Takes the text after "1:1:1:" and drops its last two characters. With no marker,
                // or fewer than two characters after it, the id stays empty.
                var markerIndex = qrData.IndexOf("1:1:1:");
                if (markerIndex >= 0)
                {
                    var index = qrData.Substring(markerIndex + "1:1:1:".Length);
                    if (index.Length >= 2)
                    {
                        data = index.Substring(0, index.Length - 2);
                    }
                }
            }
            
            if (!string.IsNullOrEmpty(data))
            {
                // The page receives the id under "invoiceID" plus "invoiceFromLink" set to true;
                // an empty id skips navigation altogether.
                var navigationParameter = new Dictionary<string, object>
                {
                    { "invoiceID", data },
                    { "invoiceFromLink", true }
                };

                await _navigationService.GoToAsync(
                    "InvoiceDetailsPage",
                    navigationParameter,
                    true
                );
            }
        }
    }
}
