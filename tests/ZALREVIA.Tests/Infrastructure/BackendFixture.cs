using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace ZALREVIA.Tests.Infrastructure;

/// <summary>
/// The backend stand-in, started in this process on a free loopback port, once for all tests.
/// </summary>
public sealed class BackendFixture : IAsyncLifetime
{
    WebApplication app;

    public string BaseUrl { get; private set; }

    public async Task InitializeAsync()
    {
        app = ZALREVIA.Backend.BackendHost.Build(new[] { "--urls", "http://127.0.0.1:0" });
        await app.StartAsync();
        BaseUrl = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
    }

    public async Task DisposeAsync() => await app.DisposeAsync();
}

[CollectionDefinition(Name)]
public class BackendCollection : ICollectionFixture<BackendFixture>
{
    public const string Name = "backend";
}
