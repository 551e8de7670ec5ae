namespace ZALREVIA.MPower.Interfaces.Qr;

/// <summary>
/// Acts on a scanned power QR code.
/// </summary>
public interface IPowerQrDataHandler
{
    Task HandleAsync(string qrData);
}
