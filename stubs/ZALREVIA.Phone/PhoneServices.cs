// Stand-in for the phone's own apps and device facts (browser, share sheet, maps, mail, dialer, clipboard, network, files, pickers).
using Microsoft.Maui.Accessibility;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace ZALREVIA.Phone;

/// <summary>Another app would open: the phone prints and records what.</summary>
class Opener : ILauncher, IBrowser, IShare, IMap, IEmail, IPhoneDialer
{
    static Task<bool> Show(string what)
    {
        PhoneEssentials.Record("[open] " + what);
        return Task.FromResult(true);
    }

    /// <summary>
    /// Every URI counts as openable, while the platform answers false when no installed app handles
    /// it.
    /// </summary>
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
    public Task<bool> OpenAsync(Uri uri) => Show(uri.ToString());
    public Task<bool> OpenAsync(OpenFileRequest request) => Show(request.File.FullPath);
    public Task<bool> TryOpenAsync(Uri uri) => Show(uri.ToString());
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => Show(uri.ToString());

    public Task RequestAsync(ShareTextRequest request) => Shared(request.Title, request.Text ?? request.Uri);
    public Task RequestAsync(ShareFileRequest request) => Shared(request.Title, request.File.FullPath);
    public Task RequestAsync(ShareMultipleFilesRequest request) => Shared(request.Title, string.Join(", ", request.Files.Select(f => f.FullPath)));
    static Task Shared(string title, string what)
    {
        PhoneEssentials.Record($"[share] {title}: {what}");
        return Task.CompletedTask;
    }

    public Task OpenAsync(double latitude, double longitude, MapLaunchOptions options) => Show($"map {latitude},{longitude} {options?.Name}");
    public Task OpenAsync(Placemark placemark, MapLaunchOptions options) => Show($"map {placemark.Thoroughfare} {placemark.Locality} {placemark.CountryName}");
    public Task<bool> TryOpenAsync(double latitude, double longitude, MapLaunchOptions options) => Show($"map {latitude},{longitude} {options?.Name}");
    public Task<bool> TryOpenAsync(Placemark placemark, MapLaunchOptions options) => Show($"map {placemark.Thoroughfare} {placemark.Locality} {placemark.CountryName}");

    public bool IsComposeSupported => true;
    public Task ComposeAsync(EmailMessage message) => Show($"mailto:{string.Join(",", message.To ?? new())}?subject={message.Subject}");

    public bool IsSupported => true;
    public void Open(string number) => Show("tel:" + number);
}

class MemoryClipboard : IClipboard
{
    string text;
    public bool HasText => !string.IsNullOrEmpty(text);
    public event EventHandler<EventArgs> ClipboardContentChanged;
    public Task<string> GetTextAsync() => Task.FromResult(text);
    public Task SetTextAsync(string value)
    {
        text = value;
        ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }
}

class OnlineConnectivity : IConnectivity
{
    /// <summary>
    /// The phone is always online over Wi-Fi, and ConnectivityChanged drops its handlers, so no
    /// change is ever reported.
    /// </summary>
    public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };
    public NetworkAccess NetworkAccess => NetworkAccess.Internet;
    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
}

class DataFileSystem(string dataFolder) : IFileSystem
{
    public string CacheDirectory { get; } = Directory.CreateDirectory(Path.Combine(dataFolder, "cache")).FullName;
    public string AppDataDirectory { get; } = Directory.CreateDirectory(Path.Combine(dataFolder, "files")).FullName;
    public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
}

class PhoneAppInfo : IAppInfo
{
    public string PackageName => "md.zalrevia.phone";
    public string Name => "ZALREVIA";
    public string VersionString => "1.0.0";
    public Version Version => new(1, 0, 0);
    public string BuildString => "1";
    /// <summary>
    /// The theme is fixed to light rather than following the system setting.
    /// </summary>
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    public void ShowSettingsUI() => PhoneEssentials.Record("[open] app settings");
}

class PhoneDeviceInfo : IDeviceInfo
{
    public string Model => "Phone stand-in";
    public string Manufacturer => "ZALREVIA";
    public string Name => "phone";
    public string VersionString => "14";
    public Version Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}

class PhoneDisplay : IDeviceDisplay
{
    public bool KeepScreenOn { get; set; }
    public DisplayInfo MainDisplayInfo => new(1080, 2400, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    /// <summary>
    /// The display info is fixed and MainDisplayInfoChanged never fires; KeepScreenOn is only
    /// stored.
    /// </summary>
    public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
}

class SilentScreenReader : ISemanticScreenReader
{
    /// <summary>
    /// Announce has an empty body, whereas the platform hands the text to the screen reader.
    /// </summary>
    public void Announce(string text) { }
}

/// <summary>The user picks a file: the answer is its path; an empty answer or "cancel" picks nothing.</summary>
class AskingPicker : IMediaPicker, IFilePicker
{
    static async Task<FileResult> Pick(string what)
    {
        var path = await PhoneEssentials.Ask("pick", $"Choose {what} (pick PATH, or answer cancel)");
        return string.IsNullOrWhiteSpace(path) || path == "cancel" ? null : new FileResult(Path.GetFullPath(path));
    }

    /// <summary>
    /// At most one file comes back, since one answer gives one path, whereas the platform pickers
    /// let the user choose several.
    /// </summary>
    static async Task<List<FileResult>> Many(string what) => (await Pick(what)) is { } f ? new() { f } : new();

    public bool IsCaptureSupported => true;
    public Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Pick("a photo");
    public Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options = null) => Many("photos");
    public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Pick("a photo");
    public Task<FileResult> PickVideoAsync(MediaPickerOptions options = null) => Pick("a video");
    public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options = null) => Many("videos");
    public Task<FileResult> CaptureVideoAsync(MediaPickerOptions options = null) => Pick("a video");
    /// <summary>
    /// The options' file types are not enforced: any path that is answered is returned.
    /// </summary>
    public Task<FileResult> PickAsync(PickOptions options = null) => Pick("a file");
    public async Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null) => await Many("files");
}
