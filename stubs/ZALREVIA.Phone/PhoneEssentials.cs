// Stand-in for the phone's platform services (MAUI Essentials on Android): set once before the app runs.
using System.Collections.Concurrent;
using System.Reflection;
using Microsoft.Maui.Accessibility;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Authentication;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace ZALREVIA.Phone;

public static class PhoneEssentials
{
    /// <summary>What the app asked the phone to open or share, in order ("[open] URL", "[share] ...").</summary>
    public static readonly List<string> Opened = new();

    /// <summary>Answers given ahead of the question (alerts, action sheets, prompts, photo picks), first in first out.</summary>
    public static readonly ConcurrentQueue<string> Answers = new();

    /// <summary>The question the app waits on, or null.</summary>
    public static Question Pending { get; private set; }

    /// <summary>Set when the app closes itself (Application.Quit), as Android finishes its activity.</summary>
    public static bool Closed { get; internal set; }

    public static string DataFolder { get; private set; }
    public static PhoneDispatcher Dispatcher { get; private set; }

    public static void Install(string dataFolder)
    {
        // A new app starts with no question or answer of an earlier one.
        Pending = null;
        Answers.Clear();
        DataFolder = Path.GetFullPath(dataFolder);
        Directory.CreateDirectory(DataFolder);
        Dispatcher ??= new PhoneDispatcher();
        DispatcherProvider.SetCurrent(Dispatcher);
        Set(typeof(MainThread), "SetCustomImplementation", (Func<bool>)(() => Dispatcher.IsUiThread), (Action<Action>)(a => Dispatcher.Dispatch(a)));
        Set(typeof(Preferences), "SetDefault", new FilePreferences(Path.Combine(DataFolder, "preferences.json")));
        Set(typeof(SecureStorage), "SetDefault", new FileSecureStorage(Path.Combine(DataFolder, "securestorage.json")));
        Set(typeof(Connectivity), "SetCurrent", new OnlineConnectivity());
        var opener = new Opener();
        Set(typeof(Launcher), "SetDefault", opener);
        Set(typeof(Browser), "SetDefault", opener);
        Set(typeof(Share), "SetDefault", opener);
        Set(typeof(Map), "SetDefault", opener);
        Set(typeof(Email), "SetDefault", opener);
        Set(typeof(PhoneDialer), "SetDefault", opener);
        Set(typeof(Clipboard), "SetDefault", new MemoryClipboard());
        Set(typeof(WebAuthenticator), "SetDefault", new SignInAuthenticator());
        Set(typeof(FileSystem), "SetCurrent", new DataFileSystem(DataFolder));
        Set(typeof(AppInfo), "SetCurrent", new PhoneAppInfo());
        Set(typeof(DeviceInfo), "SetCurrent", new PhoneDeviceInfo());
        Set(typeof(DeviceDisplay), "SetCurrent", new PhoneDisplay());
        Set(typeof(SemanticScreenReader), "SetDefault", new SilentScreenReader());
        PhonePermissions.Install();
        PhonePageBusy.Install();
        Microsoft.Maui.Controls.DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(new PhoneFontSizes());
        Set(typeof(MediaPicker), "SetDefault", new AskingPicker());
        Set(typeof(FilePicker), "SetDefault", new AskingPicker());
    }

    static void Set(Type type, string setter, params object[] args) =>
        type.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, args);

    internal static void Record(string line)
    {
        lock (Opened) Opened.Add(line);
        Console.WriteLine(line);
    }

    /// <summary>Puts a question to the user: a queued answer, else waits for <see cref="Answer"/>.</summary>
    public static Task<string> Ask(string kind, string text, params string[] choices)
    {
        if (Answers.TryDequeue(out var queued)) return Task.FromResult(queued);
        var q = new Question(kind, text, choices);
        Pending = q;
        return q.Reply.Task;
    }

    /// <summary>Answers the pending question; false when nothing is asked.</summary>
    public static bool Answer(string text)
    {
        var q = Pending;
        if (q == null) return false;
        Pending = null;
        q.Reply.TrySetResult(text);
        return true;
    }

    public sealed record Question(string Kind, string Text, string[] Choices)
    {
        internal TaskCompletionSource<string> Reply { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }
}
