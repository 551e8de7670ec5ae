/*
 * Recognises invoice links in two forms, the app's own invoice scheme and the mpay QR pay URL on
 * its test or production host, and opens the invoice details page for the id taken from them.
 * CanHandle checks only prefixes; HandleAsync extracts the id and navigates through the injected
 * navigation service, which is the only state held.
 */
using ZALREVIA.Shared.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZALREVIA.Payments.Handlers
{
    public class PaymentsLinkHandler : IAppLinkHandler
    {
        private readonly INavigationService _navigationService;

        public PaymentsLinkHandler(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public bool CanHandle(string link)
        {
            if (link.StartsWith("zalrevia://invoices/"))
            {
                return true;
            }

            // Prefixes are matched exactly, so another host, path or query layout is rejected.
            if (link.StartsWith("https://testmpay.gov.md/qr/pay?code=") || link.StartsWith("https://mpay.gov.md/qr/pay?code="))
            {
                return true;
            }

            return false;
        }

        public async Task HandleAsync(string link)
        {
            var data = string.Empty;

            if (link.Contains("zalrevia"))
            {
                data = link.Substring("zalrevia://invoices/".Length);
            }
            else
            {
                // Keeps the text after "1:1:1:" and drops its last two characters, so
                // "1:1:1:ABC12" gives "ABC". If the marker is absent or the tail is shorter than
                // two characters, the id stays empty.
                var markerIndex = link.IndexOf("1:1:1:");
                if (markerIndex >= 0)
                {
                    var index = link.Substring(markerIndex + "1:1:1:".Length);
                    if (index.Length >= 2)
                    {
                        data = index.Substring(0, index.Length - 2);
                    }
                }
            }

            // An empty id, as from the bare scheme prefix or a missing marker, navigates nowhere.
            if (!string.IsNullOrEmpty(data))
            {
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
