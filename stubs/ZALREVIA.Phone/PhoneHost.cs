// Stand-in for the Android phone that runs the app (MainApplication, MainActivity and the user): starts it and drives it by text commands.
using Microsoft.Extensions.DependencyInjection;
using Plugin.Maui.ScreenSecurity;

namespace ZALREVIA.Phone;

public sealed class PhoneHost(Func<MauiApp> createMauiApp, string dataFolder)
{
    readonly PhoneScreen screen = new();

    /// <summary>How long a command may keep the app busy before the screen is printed anyway.</summary>
    public TimeSpan IdleLimit { get; set; } = TimeSpan.FromSeconds(20);
    public MauiApp MauiApp { get; private set; }
    public Application App { get; private set; }
    public Window Window { get; private set; }
    public IServiceProvider Services { get; private set; }

    sealed record PlatformApplication(IServiceProvider Services, IApplication Application) : IPlatformApplication;

    /// <summary>Starts the app as MainApplication and MainActivity do, optionally opened by a link; returns the first screen.</summary>
    public string Start(string link = null)
    {
        PhoneEssentials.Install(dataFolder);
        return Do(() =>
        {
            MauiApp = createMauiApp();
            Services = new PhoneServices(MauiApp.Services);
            var context = new MauiContext(Services);
            foreach (var service in MauiApp.Services.GetServices<IMauiInitializeScopedService>()) service.Initialize(Services);
            App = (Application)MauiApp.Services.GetRequiredService<IApplication>();
            IPlatformApplication.Current = new PlatformApplication(Services, App);
            App.Handler = new PhoneHandler(context);
            Window = (Window)((IApplication)App).CreateWindow(new ActivationState(context));
            Window.DescendantAdded += (_, e) => Attach(e.Element, context);
            Window.Handler = new PhoneHandler(context);
            Attach(Window.Page, context);
            if (link != null) PhoneLinks.Launched(link);
            ((IWindow)Window).Created();
            ((IWindow)Window).Activated();
            ScreenSecurity.Default.DeactivateScreenSecurityProtection();
        });
    }

    /// <summary>Every element that joins the window gets a handler, as the platform would give it a native view.</summary>
    static void Attach(Element element, IMauiContext context)
    {
        if (element is VisualElement { Handler: null } v) v.Handler = v is WebView ? new PhoneWebView(context) : new PhoneHandler(context);
        if (element != null)
            foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>()) Attach(child, context);
    }

    /// <summary>As the platform's Shell renderer does, creates the page of the Shell's current content.</summary>
    bool ShowShellContent() => Window.Page is Shell { CurrentItem.CurrentItem.CurrentItem: IShellContentController { Page: null } content }
        && content.GetOrCreateContent() != null;

    /// <summary>Runs on the UI thread, waits until the app is idle and returns the screen.</summary>
    string Do(Action action)
    {
        PhoneEssentials.Dispatcher.Invoke(() => { action(); return 0; });
        return Settle();
    }

    string Do(Func<Task> action)
    {
        var task = PhoneEssentials.Dispatcher.Invoke(action);
        var shown = Settle();
        if (task.IsFaulted) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(task.Exception!.InnerException!);
        return shown;
    }

    string Settle()
    {
        do
            if (!PhoneEssentials.Dispatcher.WaitIdle(IdleLimit)) Console.WriteLine("[busy] the app is still working");
        while (PhoneEssentials.Dispatcher.Invoke(ShowShellContent));
        return Render();
    }

    public string Render() => PhoneEssentials.Dispatcher.Invoke(() => screen.Render(Window));
    public string Tap(string target) => Do(() => screen.Tap(target));
    public string Type(string field, string text) => Do(() => screen.Type(field, text));
    public string Pick(string field, string item) => Do(() => screen.Pick(field, item));
    public string Go(string route) => Do(() => Shell.Current.GoToAsync(route));

    /// <summary>The user leaves the app (MainActivity's OnUserLeaveHint, OnPause, OnStop).</summary>
    public string Sleep() => Do(() =>
    {
        ScreenSecurity.Default.ActivateScreenSecurityProtection();
        ((IWindow)Window).Deactivated();
        ((IWindow)Window).Stopped();
    });

    /// <summary>The user comes back (OnRestart, OnResume).</summary>
    public string Resume() => Do(() =>
    {
        ((IWindow)Window).Resumed();
        ((IWindow)Window).Activated();
        ScreenSecurity.Default.DeactivateScreenSecurityProtection();
    });

    /// <summary>A link tapped in another app: the user leaves this app if it is in front, the link arrives (OnNewIntent) and the user is back.</summary>
    public string Link(string url)
    {
        var left = PhoneEssentials.Dispatcher.Invoke(() => Window.IsActivated);
        if (left) Sleep();
        var shown = Do(() => PhoneLinks.NewIntent(url));
        return left ? Resume() : shown;
    }

    public string Scan(string text) => Do(() => PhoneCamera.Scan(text));

    /// <summary>Answers the alert, action sheet, prompt or file choice that the app waits on.</summary>
    public string Answer(string text) =>
        Do(() => { if (!PhoneEssentials.Answer(text)) throw new InvalidOperationException("nothing is asked"); });

    /// <summary>The back button: closes a question (its last choice), else goes back as Android does.</summary>
    public string Back() => Do(() =>
    {
        if (PhoneEssentials.Pending is { } q) PhoneEssentials.Answer(q.Choices.LastOrDefault() ?? "cancel");
        else if (!((IWindow)Window).BackButtonClicked()) Console.WriteLine("[back] the app would close");
    });

    public void Quit() => PhoneEssentials.Dispatcher.Invoke(() =>
    {
        if (Window.IsActivated)
        {
            ((IWindow)Window).Deactivated();
            ((IWindow)Window).Stopped();
        }
        ((IWindow)Window).Destroying();
        return 0;
    });

    /// <summary>The phone's start for a Program.cs: args [--data FOLDER] [--link URL]; commands come from standard input.</summary>
    public static void Main(Func<MauiApp> createMauiApp, string[] args)
    {
        string Arg(string name) => Array.IndexOf(args, name) is var i and >= 0 && i + 1 < args.Length ? args[i + 1] : null;
        var data = Arg("--data") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZALREVIA.Phone");
        new PhoneHost(createMauiApp, data).Run(Console.In, Console.Out, Arg("--link"));
    }

    /// <summary>Reads commands, one a line, and prints the screen after each (see README).</summary>
    public void Run(TextReader input, TextWriter output, string link = null)
    {
        output.Write(Start(link));
        for (string line; (line = input.ReadLine()?.Trim()) != null;)
        {
            if (line.Length == 0 || line.StartsWith('#')) continue;
            output.WriteLine("> " + line);
            var (command, rest) = Split(line);
            if (command == "quit") break;
            try { output.Write(Execute(command, rest)); }
            catch (Exception e) { output.WriteLine("! " + (e.InnerException ?? e).Message); }
            if (PhoneEssentials.Closed) { output.WriteLine("[quit] the app closed itself"); break; }
        }
        Quit();
    }

    string Execute(string command, string rest)
    {
        var (first, more) = Split(rest);
        return command switch
        {
            "screen" => Settle(),
            "tap" => Tap(Unquote(rest)),
            "type" => Type(first, more),
            "pick" when PhoneEssentials.Pending?.Kind == "pick" => Answer(rest),
            "pick" => Pick(first, more),
            "go" => Go(rest),
            "back" => Back(),
            "answer" => Answer(rest),
            "sleep" => Sleep(),
            "resume" => Resume(),
            "link" => Link(rest),
            "scan" => Scan(rest),
            _ => throw new ArgumentException("commands: screen, tap N|TEXT, type N|FIELD TEXT, pick N|FIELD ITEM, go ROUTE, back, answer TEXT, sleep, resume, link URL, scan TEXT, quit"),
        };
    }

    /// <summary>The first word (or "quoted words") and the rest of a line.</summary>
    static (string, string) Split(string line)
    {
        line = line.Trim();
        var end = line.StartsWith('"') ? line.IndexOf('"', 1) + 1 : line.IndexOf(' ');
        if (end <= 0) return (Unquote(line), "");
        return (Unquote(line[..end]), line[end..].Trim());
    }

    static string Unquote(string s) => s.Length > 1 && s[0] == '"' && s[^1] == '"' ? s[1..^1] : s;
}
