/*
 * Handler contract for scanned QR text: first a support check, then the handling.
 */
namespace ZALREVIA.Shared.Interfaces;

public interface IQrDataHandler
{
    bool CanHandle(string qrData);

    Task HandleAsync(string qrData);
}
