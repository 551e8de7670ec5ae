using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ZALREVIA.MyData;
using ZALREVIA.Payments;
using ZALREVIA.Phone;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.MyData;

/// <summary>
/// The MyData part as the app joins it (AddSharedModule, AddPaymentsModule and AddMyDataModule, the
/// parts' Shell routes), started on the phone stand-in with fresh storage against the backend
/// stand-in, with Core's colours.
/// </summary>
public sealed class MyDataApp
{
    public PhoneHost Phone { get; }
    public Shell Shell => (Shell)Phone.Window.Page;

    public string CallbackUrl { get; }

    public MyDataApp(BackendFixture backend)
    {
        CallbackUrl = backend.BaseUrl + "/callback/payment";
        PaymentsShellRoutes.RegisterRoutes();
        MyDataShellRoutes.RegisterRoutes();
        Phone = Start<TestApp>(backend, builder =>
        {
            builder.Configuration.AddInMemoryCollection(new Dictionary<string, string> { ["ZalreviaPaymentCallbackUrl"] = CallbackUrl });
            builder.AddPaymentsModule();
            builder.AddMyDataModule();
        });
    }

    public T Get<T>() => Phone.MauiApp.Services.GetRequiredService<T>();

    public async Task SignIn() => Assert.True((await Get<IAuthenticationService>().Authenticate()).Item1);

    public static async Task<MyDataApp> SignedIn(BackendFixture backend)
    {
        var app = new MyDataApp(backend);
        await app.SignIn();
        return app;
    }

    public string Tap(string target) => Phone.Tap(target);

    /// <summary>
    /// Opens a route as the app's navigation does and returns the screen.
    /// </summary>
    public string Go(string route) => Phone.Go(route);

    /// <summary>
    /// The view model of the page on top.
    /// </summary>
    public T Top<T>() => (T)Shell.CurrentPage.BindingContext;

    class TestApp : Application
    {
        public TestApp() => AddCoreColors(Resources);

        protected override Window CreateWindow(IActivationState activationState) =>
            new(new Shell { Items = { new ShellContent { Route = "DashboardPage", ContentTemplate = new DataTemplate(typeof(ContentPage)) } } });
    }
}
