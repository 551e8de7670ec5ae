namespace ZALREVIA.MPower.Interfaces.Qr;

/// <summary>
/// Chooses the handler for a scanned power QR code.
/// </summary>
public interface IPowerQrDataHandlerFactory
{
    Task<IPowerQrDataHandler> GetAsync(string qrData);
}
