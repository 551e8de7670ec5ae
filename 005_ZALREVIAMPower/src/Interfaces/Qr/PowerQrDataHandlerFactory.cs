/*
 * Resolves the QR handler from a fresh DI scope; the qrData argument is not read, so every call
 * yields PresentationPowerQrDataHandler, and the scope is disposed when GetAsync returns.
 */
using Microsoft.Extensions.DependencyInjection;

namespace ZALREVIA.MPower.Interfaces.Qr;

public class PowerQrDataHandlerFactory: IPowerQrDataHandlerFactory
{
    private readonly IServiceScopeFactory _serviceScopeFactory;

    public PowerQrDataHandlerFactory(IServiceScopeFactory serviceScopeFactory)
    {
        _serviceScopeFactory = serviceScopeFactory;
    }

    public async Task<IPowerQrDataHandler> GetAsync(string qrData)
    {
        using var scopeWrapper = _serviceScopeFactory.CreateScope();
        return scopeWrapper.ServiceProvider.GetRequiredService<PresentationPowerQrDataHandler>();
    }
}
