// Stand-in for BarcodeScanner.Mobile's camera view: the phone stand-in's camera reads the text of its `scan` command as a QR code.
namespace BarcodeScanner.Mobile;

public class CameraView : View
{
    static readonly List<WeakReference<CameraView>> views = new();

    public CameraView()
    {
        lock (views)
            views.Add(new WeakReference<CameraView>(this));
    }

    /// <summary>Raised with what the camera read.</summary>
    public event EventHandler<OnDetectedEventArg> OnDetected;

    /// <summary>A view reports scans only while true.</summary>
    public bool IsScanning { get; set; } = true;

    /// <summary>
    /// The camera reads a QR code holding <paramref name="text"/>: every scanning view that is on a window
    /// raises OnDetected. Call it on the UI thread.
    /// </summary>
    public static void ReportScan(string text)
    {
        if (!Methods.SupportedFormats.HasFlag(BarcodeFormats.QRCode))
            return;
        List<CameraView> live;
        lock (views)
        {
            views.RemoveAll(view => !view.TryGetTarget(out _));
            live = views.Select(view => view.TryGetTarget(out var target) ? target : null)
                .Where(view => view?.Window != null && view.IsScanning).ToList();
        }
        foreach (var view in live)
            view.OnDetected?.Invoke(view, new OnDetectedEventArg(new List<BarcodeResult> { new(text, text) }));
    }
}

public class OnDetectedEventArg(List<BarcodeResult> barcodeResults) : EventArgs
{
    public List<BarcodeResult> BarcodeResults { get; } = barcodeResults;
}

public class BarcodeResult(string displayValue, string rawValue)
{
    public string DisplayValue { get; } = displayValue;

    public string RawValue { get; } = rawValue;
}

[Flags]
public enum BarcodeFormats
{
    QRCode = 1
}

public static class Methods
{
    internal static BarcodeFormats SupportedFormats { get; private set; } = BarcodeFormats.QRCode;

    /// <summary>Narrows what the camera reports to <paramref name="formats"/>.</summary>
    public static void SetSupportBarcodeFormat(BarcodeFormats formats) => SupportedFormats = formats;
}

public static class MauiHandlersCollectionExtensions
{
    /// <summary>The stand-in's camera view needs no platform handler.</summary>
    public static IMauiHandlersCollection AddBarcodeScannerHandler(this IMauiHandlersCollection handlers) => handlers;
}
