// Stand-in for the app's remote services (ZalreviaBaseUrl, ServiciiPubliceUrl) and the MSign sign-in.
using System.Text.Json;
using ZALREVIA.Backend.Endpoints;

namespace ZALREVIA.Backend;

public static class BackendHost
{
    /// <summary>
    /// Builds the stand-in with its state seeded from Data/*.json; tests start it on a loopback port.
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ContentRootPath = AppContext.BaseDirectory,
        });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);

        var store = DataStore.Load(Path.Combine(AppContext.BaseDirectory, "Data"));
        var auth = new Auth(store);
        // Tests reach the state and the tokens through app.Services.
        builder.Services.AddSingleton(store);
        builder.Services.AddSingleton(auth);

        var app = builder.Build();

        app.MapAuth(auth);
        app.MapShared(store, auth);
        app.MapPayments(store, auth);
        app.MapCompensation(store, auth);
        app.MapEAppointments(store, auth);
        app.MapEHealth(store, auth);
        app.MapMPower(store, auth);
        app.MapMyData(store, auth);
        app.MapProfile(store, auth);
        app.MapPublicServices(store, auth);
        return app;
    }
}
