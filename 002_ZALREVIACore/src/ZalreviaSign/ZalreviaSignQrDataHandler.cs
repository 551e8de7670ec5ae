/*
 * Claims QR payloads that begin with one fixed sign-in URL prefix, matched case-sensitively, and
 * opens them with the system launcher.
 */
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.Core.ZalreviaSign
{
    public class ZalreviaSignQrDataHandler : IQrDataHandler
    {
        public bool CanHandle(string qrData)
        {
            var result = qrData.StartsWith("https://evosign.gov.md/qr/auth?client=");

            return result;
        }

        public async Task HandleAsync(string qrData)
        {
            await Launcher.OpenAsync(qrData);
        }
    }
}
