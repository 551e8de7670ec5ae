using System.Text.RegularExpressions;
using LocalizationResourceManager.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Accessibility;
using ZALREVIA.Phone;
using ZALREVIA.Shared;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Tests.Infrastructure;
using Xunit;

namespace ZALREVIA.Tests.Shared;

/// <summary>
/// The Shared part as the app joins it (AddSharedModule on a MAUI builder, with what Core adds
/// beside it), started on the phone stand-in with fresh storage, against the backend stand-in, in
/// a Shell holding the routes that Shared's pages go to.
/// </summary>
public sealed class SharedApp
{
    public PhoneHost Phone { get; }
    public Shell Shell => (Shell)Phone.Window.Page;

    public SharedApp(BackendFixture backend, Action<MauiAppBuilder> modules = null)
    {
        foreach (var route in new[] { "UpdatePinPage", "DashboardServiceDetailsPage", "ReportProblemPage", "CompensationMainPage" })
            Route(route, () => new ContentPage());
        Phone = Start<TestApp>(backend, modules);
    }

    /// <summary>
    /// The app TApp on the phone stand-in with fresh storage, against the backend stand-in: the Shared
    /// part and what modules adds (the parts, their settings) joined on a MAUI builder as the app joins them.
    /// </summary>
    public static PhoneHost Start<TApp>(BackendFixture backend, Action<MauiAppBuilder> modules) where TApp : class, IApplication
    {
        NetworkConstants.BasePath = NetworkConstants.BaseMainServicesPath = backend.BaseUrl;
        var phone = new PhoneHost(() =>
        {
            var builder = MauiApp.CreateBuilder();
            builder.UseMauiApp<TApp>();
            builder.AddSharedModule();
            modules?.Invoke(builder);
            builder.UseLocalizationResourceManager(settings => settings.AddResource(Translations.ResourceManager));
            builder.Services.AddSingleton(SemanticScreenReader.Default);
            builder.Services.AddSingleton<IAppLinkCentre, NoLinks>();
            var app = builder.Build();
            AuthenticationManager.ZalreviaApp = app;
            AuthenticationManager.isShowedPopup = false;
            return app;
        }, Path.Combine(Path.GetTempPath(), "zalrevia-tests", Guid.NewGuid().ToString("N")));
        phone.Start();
        return phone;
    }

    public T Get<T>() => Phone.MauiApp.Services.GetRequiredService<T>();

    public string Location => Shell.CurrentState.Location.ToString();

    /// <summary>
    /// Points a route at the pages that create makes (Shell hands each the query).
    /// </summary>
    public static void Route(string route, Func<Page> create)
    {
        Routing.UnRegisterRoute(route);
        Routing.RegisterRoute(route, new PageFactory(create));
    }

    /// <summary>
    /// Runs on the phone's UI thread, as the app's own code does.
    /// </summary>
    public static Task Ui(Func<Task> action) => PhoneEssentials.Dispatcher.DispatchAsync(action);

    /// <summary>
    /// The popup shown on top (the toolkit shows it as a modal page bound to the popup).
    /// </summary>
    public T Popup<T>() where T : class => (Shell.Navigation.ModalStack.LastOrDefault() as ContentPage)?.BindingContext as T;

    public static async Task Until(Func<bool> condition)
    {
        for (var i = 0; i < 400 && !condition(); i++)
            await Task.Delay(25);
        Assert.True(condition());
    }

    /// <summary>
    /// Core's colours, which its App.xaml merges.
    /// </summary>
    public static void AddCoreColors(ResourceDictionary resources)
    {
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "ZALREVIA.slnx")))
            dir = Path.GetDirectoryName(dir);
        var colors = File.ReadAllText(Path.Combine(dir, "002_ZALREVIACore/src/Resources/Styles/Colors.xaml"));
        foreach (Match m in Regex.Matches(colors, "<Color x:Key=\"(\\w+)\">(#\\w+)</Color>"))
            resources[m.Groups[1].Value] = Color.FromArgb(m.Groups[2].Value);
    }

    class TestApp : Application
    {
        readonly Shell shell = new();

        public TestApp(ActivateBiometricsViewModel activateBiometrics)
        {
            foreach (var key in new[] { "HumanWhite", "HumanBlack", "Gray600", "LGray3", "Red_F03A3A" })
                Resources[key] = Colors.Gray;
            foreach (var route in new[] { "PinPage", "DashboardPage", "RegisterPinPage" })
                shell.Items.Add(new ShellContent { Route = route, ContentTemplate = new DataTemplate(typeof(ContentPage)) });
            shell.Items.Add(new ShellContent { Route = "ActivateBiometricsPage", Content = new ContentPage { BindingContext = activateBiometrics } });
        }

        protected override Window CreateWindow(IActivationState activationState) => new(shell);
    }

    class PageFactory(Func<Page> create) : RouteFactory
    {
        public override Element GetOrCreate() => create();

        public override Element GetOrCreate(IServiceProvider services) => GetOrCreate();
    }

    public class NoLinks : IAppLinkCentre
    {
        public Task ProcessLinkAsync(string link) => Task.CompletedTask;
    }
}
