/*
 * Accepts every scanned QR text, since CanHandle returns true for any input, and passes it to
 * whichever IPowerQrDataHandler the factory returns, awaiting the factory before that handler.
 */
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.MPower.Interfaces.Qr;

public class PowerQrDataHandler: IQrDataHandler
{
    private readonly IPowerQrDataHandlerFactory _qrDataProcessorFactory;
    
    public PowerQrDataHandler(IPowerQrDataHandlerFactory qrDataProcessorFactory)
    {
        _qrDataProcessorFactory = qrDataProcessorFactory;
    }
    
    public bool CanHandle(string qrData)
    {
        return true;
    }

    public async Task HandleAsync(string qrData)
    {
        var handler = await _qrDataProcessorFactory.GetAsync(qrData);
        await handler.HandleAsync(qrData);
    }
}
