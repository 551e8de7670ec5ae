// Stand-in for Android's MAUI platform layer: element handlers without native views, the window's services and its dialogs.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;

namespace ZALREVIA.Phone;

/// <summary>A handler with no native view: it marks the element as shown and completes stack navigations.</summary>
class PhoneHandler(IMauiContext context) : IViewHandler
{
    public IMauiContext MauiContext { get; private set; } = context;
    public IView VirtualView { get; private set; }
    IElement IElementHandler.VirtualView => VirtualView;
    public object PlatformView { get; } = new();
    public object ContainerView => null;
    public bool HasContainer { get; set; }

    public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
    public virtual void SetVirtualView(IElement view) => VirtualView = view as IView;
    public virtual void UpdateValue(string property) { }
    public void DisconnectHandler() => VirtualView = null;
    /// <summary>
    /// Every element measures as zero and arranging does nothing here, so no layout sizes can be
    /// read. A platform handler measures and places its native view.
    /// </summary>
    public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
    public void PlatformArrange(Rect frame) { }

    public void Invoke(string command, object args = null)
    {
        // A stack navigation finishes on a later pass of the UI queue, with no animation and no
        // native page change.
        if (command == nameof(IStackNavigation.RequestNavigation) && VirtualView is IStackNavigationView nav && args is NavigationRequest request)
            PhoneEssentials.Dispatcher.Dispatch(() => nav.NavigationFinished(request.NavigationStack));
        // Focus always succeeds here, with no native view to take it.
        if (command == nameof(IView.Focus) && args is FocusRequest focus)
            focus.SetResult(true);
        if (command == "Terminate")
            PhoneEssentials.Closed = true;
    }
}

/// <summary>The services a window's MauiContext gives on the phone: the app's, plus the UI thread, animations and dialogs.</summary>
class PhoneServices(IServiceProvider app) : IServiceProvider, IKeyedServiceProvider
{
    readonly IAnimationManager animations = new AnimationManager(new PhoneTicker());

    public object GetService(Type type) =>
        type == typeof(IDispatcher) ? PhoneEssentials.Dispatcher
        : type == typeof(IAnimationManager) ? animations
        : type == typeof(IServiceProvider) || type == typeof(IKeyedServiceProvider) ? this
        : app.GetService(type);

    public object GetKeyedService(Type type, object key) =>
        PhoneDialogs.For(type, key as string) ?? (app as IKeyedServiceProvider)?.GetKeyedService(type, key);

    public object GetRequiredKeyedService(Type type, object key) =>
        GetKeyedService(type, key) ?? throw new InvalidOperationException($"No service {type} keyed {key}");
}

/// <summary>Animations step on the UI thread, about sixty times a second.</summary>
class PhoneTicker : Ticker
{
    IDispatcherTimer timer;

    public override bool IsRunning => timer?.IsRunning == true;

    public override void Start()
    {
        if (timer == null)
        {
            timer = PhoneEssentials.Dispatcher.CreateTimer();
            timer.Interval = TimeSpan.FromMilliseconds(16);
            timer.Tick += (_, _) => Fire?.Invoke();
        }
        timer.Start();
    }

    public override void Stop() => timer?.Stop();
}

/// <summary>Alerts, action sheets and prompts are questions to the phone's user (see <see cref="PhoneEssentials.Ask"/>).</summary>
static class PhoneDialogs
{
    public static object For(Type type, string key) => key switch
    {
        "Microsoft.Maui.Controls.DisplayAlert" when type == typeof(Func<Page, AlertArguments, Task<bool>>) =>
            (Func<Page, AlertArguments, Task<bool>>)Alert,
        "Microsoft.Maui.Controls.DisplayActionSheet" when type == typeof(Func<Page, ActionSheetArguments, Task<string>>) =>
            (Func<Page, ActionSheetArguments, Task<string>>)ActionSheet,
        "Microsoft.Maui.Controls.DisplayPrompt" when type == typeof(Func<Page, PromptArguments, Task<string>>) =>
            (Func<Page, PromptArguments, Task<string>>)Prompt,
        _ => null,
    };

    static async Task<bool> Alert(Page page, AlertArguments a)
    {
        var choices = new[] { a.Accept, a.Cancel }.Where(c => c != null).ToArray();
        return Choose(await PhoneEssentials.Ask("alert", Join(a.Title, a.Message), choices), choices) == a.Accept && a.Accept != null;
    }

    static async Task<string> ActionSheet(Page page, ActionSheetArguments a)
    {
        var choices = a.Buttons.Append(a.Destruction).Append(a.Cancel).Where(c => c != null).ToArray();
        return Choose(await PhoneEssentials.Ask("action sheet", a.Title, choices), choices);
    }

    static async Task<string> Prompt(Page page, PromptArguments a)
    {
        var text = await PhoneEssentials.Ask("prompt", Join(a.Title, a.Message) + (a.Placeholder is { } p ? $" ({p})" : ""), a.Accept, a.Cancel);
        return text == a.Cancel ? null : text;
    }

    /// <summary>The choice named by the answer, by its text or its number from 1; else the answer itself.</summary>
    static string Choose(string answer, string[] choices) =>
        choices.FirstOrDefault(c => string.Equals(c, answer?.Trim(), StringComparison.OrdinalIgnoreCase))
        ?? (int.TryParse(answer, out var n) && n >= 1 && n <= choices.Length ? choices[n - 1] : answer);

    static string Join(string title, string message) => string.Join(": ", new[] { title, message }.Where(s => !string.IsNullOrEmpty(s)));
}

/// <summary>Named font sizes (FontSize="Medium") in Android's sizes, as the platform's font service gives them.</summary>
class PhoneFontSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small or NamedSize.Default => 14,
        NamedSize.Medium => 17,
        NamedSize.Large => 22,
        NamedSize.Body or NamedSize.Subtitle => 16,
        NamedSize.Header => 96,
        NamedSize.Title => 24,
        NamedSize.Caption => 12,
        _ => 14,
    };
}
