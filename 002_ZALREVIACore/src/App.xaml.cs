using ZALREVIA.Core.Helpers.AppLock;
using ZALREVIA.Shared.AppLinks;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Utility;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Microsoft.Maui.Handlers;
using System.Reactive.Linq;
using Application = Microsoft.Maui.Controls.Application;

namespace ZALREVIA.Core;

public partial class App : Application
{
    private readonly INavigationService _navigationService;
    private readonly IEnumerable<ILifecycleService> _lifecycleServices;
    private readonly IAppLinkCentre _appLinkCentre;
    private readonly IAuthenticationService _authenticationService;

    public App(INavigationService navigationService,
        IServiceScopeFactory scopeFactory,
        IAppLinkCentre appLinkCentre,
        IConfiguration config,
        IAuthenticationService authenticationService)
    {
        InitializeComponent();

        TranslationsHelper.InitTranslations();

        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_FirstChanceException;

        EditorHandler.Mapper.AppendToMapping("SetUpEntry", (handler, view) =>
        {
#if ANDROID
            handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
#endif
        });

        PickerHandler.Mapper.AppendToMapping("MyCustomization", (handler, view) =>
        {
#if ANDROID
            handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
#endif
        });

        MainPage = new AppShell();
        On<Microsoft.Maui.Controls.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(
            Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);

        _navigationService = navigationService;
        _authenticationService = authenticationService;

        // Both addresses must be present in configuration; the null-forgiving operator means a
        // missing key stores null without failing here.
        NetworkConstants.BasePath = config["ZalreviaBaseUrl"]!;
        NetworkConstants.BaseMainServicesPath = config["ServiciiPubliceUrl"]!;

        BindingContext = new AppShellViewModel();

        // The lifecycle services are resolved from a scope that is disposed when the constructor
        // returns, yet the window handlers still use them later.
        using var scope = scopeFactory.CreateScope();
        _lifecycleServices = scope.ServiceProvider.GetServices<ILifecycleService>();
        _appLinkCentre = appLinkCentre;
        SubscribeToNewDeepLink();
    }

    private void CurrentDomain_FirstChanceException(object? sender, UnhandledExceptionEventArgs e)
    {
        var exception = (Exception)e.ExceptionObject;
        Logg.Log("***** Handling Unhandled Exception *****: " + exception.Message);
        Logg.Log("***** Handling Unhandled Exception stacktrace *****: " + exception.StackTrace);
    }

    protected override Window CreateWindow(IActivationState? activationState)
    {
        var window = base.CreateWindow(activationState);

        window!.Created += async (s, e) =>
        {
            foreach (var service in _lifecycleServices)
                await service.OnCreatedAsync();
        };

        window.Stopped += async (s, e) =>
        {
            foreach (var service in _lifecycleServices)
                await service.OnStoppedAsync();

            // The last active time is refreshed only after every service has finished its stop
            // hook, so idle time is counted from the end of stopping.
            AppLockHelper.RefreshLastActiveTime();
        };

        window.Resumed += async (s, e) =>
        {
            foreach (var service in _lifecycleServices)
                await service.OnResumedAsync();

            // Only a signed-in user is sent to the PIN page, and only once the idle limit has been
            // passed.
            if (await _authenticationService.IsAuthenticated() && AppLockHelper.MustLockApp)
            {
                await _navigationService.GoToAsync("//PinPage", true);
            }

        };

        return window;
    }

    private void SubscribeToNewDeepLink()
    {
        // Each link becomes a deferred async task and Concat runs them one at a time in arrival
        // order, so a second link waits until the first has been processed or dropped.
        AppLinkObservables.AppLinkObservable
           .Select(link => Observable.FromAsync(async () =>
           {
               // A link that arrives while the app must be locked is dropped, not queued for after
               // unlock.
               if (AppLockHelper.MustLockApp)
               {
                   return;
               }

               // No stored PIN hash means the PIN has not been set yet, so the link is dropped.
               var token = await SecureStorage.GetAsync("pinHash");

               if (token is null)
               {
                   return;
               }

               var location = _navigationService.CurrentLocation.ToString();

               // A link is also dropped while the PIN page is showing.
               if (location!.Contains("PinPage"))
               {
                   return;
               }

               // Taken out of the container, so the next PIN entry does not open it again.
               AppLinkContainer.DequeueLink();
               try
               {
                   await _appLinkCentre.ProcessLinkAsync(link);
               }
               catch (Exception ex)
               {
                   Logg.Log("***** Deep link processing failed *****: " + ex.Message);
               }
           }))
           .Concat()
           .Subscribe();
    }
}
