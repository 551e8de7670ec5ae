using System.Globalization;
using System.Reactive.Subjects;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Extensions.DependencyInjection;
using ZALREVIA.Core;
using ZALREVIA.Phone;
using ZALREVIA.Shared.AppLinks;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Interfaces.Services;
using ZALREVIA.Tests.Infrastructure;
using Xunit;

namespace ZALREVIA.Tests.Core;

/// <summary>
/// The whole app as MauiProgram builds it, started on the phone stand-in as the phone's start
/// does, with its settings pointed at the backend stand-in. Each Start is a fresh process on the
/// same phone storage (a restart). The first run sets the app's language for the whole process,
/// so tests give the culture back when done.
/// </summary>
public sealed class CoreApp(BackendFixture backend)
{
    static (CultureInfo, CultureInfo, CultureInfo, CultureInfo)? cultures;

    public const string Pin = "135790";

    public string Folder { get; } = Path.Combine(Path.GetTempPath(), "zalrevia-tests", Guid.NewGuid().ToString("N"));
    public PhoneHost Phone { get; private set; }
    public Shell Shell => (Shell)Phone.Window.Page;
    public string Location => Shell.CurrentState.Location.ToString();

    public T Get<T>() => Phone.MauiApp.Services.GetRequiredService<T>();

    public string Start(string link = null)
    {
        FreshProcess();
        Phone = new PhoneHost(() =>
        {
            var app = MauiProgram.CreateMauiApp();
            app.Configuration["ZalreviaBaseUrl"] = app.Configuration["ServiciiPubliceUrl"] = backend.BaseUrl;
            return app;
        }, Folder);
        return Phone.Start(link);
    }

    /// <summary>
    /// Terms accepted, signed in with the backend's citizen and, unless told otherwise, a PIN set;
    /// then a restart.
    /// </summary>
    public async Task<string> StartSignedIn(bool withPin = true, string link = null)
    {
        PhoneEssentials.Install(Folder);
        Preferences.Set("general.termsAndConditionsAccepted", true);
        Start();
        Assert.True((await Get<IAuthenticationService>().Authenticate()).Item1);
        if (withPin)
            await SecureStorage.SetAsync("pinHash", Get<IPinService>().HashPin(Pin));
        Phone.Quit();
        return Start(link);
    }

    /// <summary>
    /// Taps the PIN's digits on the keypad shown.
    /// </summary>
    public string EnterPin()
    {
        var screen = Phone.Render();
        foreach (var digit in Pin)
            screen = Phone.Tap(Regex.Match(screen, $@"\[(\d+)\] <{digit}>").Groups[1].Value);
        return screen;
    }

    /// <summary>
    /// What a new process starts with: no routes, links or lock time of an earlier app.
    /// </summary>
    static void FreshProcess()
    {
        cultures ??= PhoneEssentials.Dispatcher.Invoke(() => (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture,
            CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture));
        typeof(Routing).GetMethod("Clear", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, null);
        typeof(AppLinkObservables).GetField("_subject", BindingFlags.Static | BindingFlags.NonPublic)!.SetValue(null, new Subject<string>());
        AppLinkContainer.DequeueLink();
        SetIdleSince(default);
    }

    /// <summary>
    /// Moves the app's last active time, as if it had been away since then.
    /// </summary>
    public static void SetIdleSince(DateTime utc) =>
        typeof(MauiProgram).Assembly.GetType("ZALREVIA.Core.Helpers.AppLock.AppLockHelper")!
            .GetField("lastActiveTime", BindingFlags.Static | BindingFlags.NonPublic)!.SetValue(null, utc);

    public static void RestoreCulture()
    {
        if (cultures is not var (culture, uiCulture, threadCulture, threadUiCulture))
            return;
        PhoneEssentials.Dispatcher.Invoke(() => (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture));
        (CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture) = (threadCulture, threadUiCulture);
    }
}
