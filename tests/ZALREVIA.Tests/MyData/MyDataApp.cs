using LocalizationResourceManager.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Accessibility;
using ZALREVIA.MyData;
using ZALREVIA.Payments;
using ZALREVIA.Phone;
using ZALREVIA.Shared;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Tests.Infrastructure;
using Xunit;

namespace ZALREVIA.Tests.MyData;

/// <summary>
/// The MyData part as the app joins it (AddSharedModule, AddPaymentsModule and AddMyDataModule, the
/// parts' Shell routes), started on the phone stand-in with fresh storage against the backend
/// stand-in, with the colours its pages look up.
/// </summary>
public sealed class MyDataApp
{
    public PhoneHost Phone { get; }
    public Shell Shell => (Shell)Phone.Window.Page;

    public MyDataApp(BackendFixture backend)
    {
        NetworkConstants.BasePath = NetworkConstants.BaseMainServicesPath = backend.BaseUrl;
        PaymentsShellRoutes.RegisterRoutes();
        MyDataShellRoutes.RegisterRoutes();
        Phone = new PhoneHost(() =>
        {
            var builder = MauiApp.CreateBuilder();
            builder.UseMauiApp<TestApp>();
            builder.AddSharedModule();
            builder.AddPaymentsModule();
            builder.AddMyDataModule();
            builder.UseLocalizationResourceManager(settings => settings.AddResource(Translations.ResourceManager));
            builder.Services.AddSingleton(SemanticScreenReader.Default);
            var app = builder.Build();
            AuthenticationManager.ZalreviaApp = app;
            AuthenticationManager.isShowedPopup = false;
            return app;
        }, Path.Combine(Path.GetTempPath(), "zalrevia-tests", Guid.NewGuid().ToString("N")));
        Phone.Start();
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
        public TestApp()
        {
            // Core's Styles.xaml gives these; here every colour is grey.
            foreach (var key in ("Gray0 Gray600 Gray_828282 Profile_MGray1 HumanWhite HumanBlack Blue_34709B Blue_C5DFF1 Blue_33ADE0 SecondaryBackgroundDark " +
                         "CardBackgroundDark Divider Red_F03A3A BottomSheetBackgroundLight BottomSheetBackgroundDark DefaultSheetBackgroundColor " +
                         "DefaultSheetDarkBackgroundColor PayGreen MGray2 LGray0Dark LGray0 LGray3 Red PayGreenLight PayGreen3Dark PayGreenDark PayGreen2Dark " +
                         "MGray0Dark WhiteOpacity8 LightGreen PayGreenStatus LightPurple LightGray AppPurple WarningRed PurpleMain MGray1 LGray1 Dim " +
                         "WhiteOpacity66 SuccessGreen PrimaryBackgroundLight_FFFFFF PrimaryBackgroundDark_1F2125 MBackgroundDarkThemePurple LGray2 Gray500 " +
                         "DarkGray1 ButtonWhite BlueLight").Split(' '))
                Resources[key] = Colors.Gray;
        }

        protected override Window CreateWindow(IActivationState activationState) =>
            new(new Shell { Items = { new ShellContent { Route = "DashboardPage", ContentTemplate = new DataTemplate(typeof(ContentPage)) } } });
    }
}
