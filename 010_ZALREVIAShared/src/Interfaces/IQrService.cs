/*
 * Contract to open a QR scanner and report the outcome as a bool.
 */
namespace ZALREVIA.Shared.Interfaces;

public interface IQrService
{
    Task<bool> OpenScanner(string returnUrl = null, bool useHandlers = true);
}
