// Stand-in for ZXing.Net.Maui's camera reader view: the phone stand-in's camera reads the text of its `scan` command as a QR code.
using ZXing.Net.Maui;

namespace ZXing.Net.Maui.Controls
{
    public class CameraBarcodeReaderView : View
    {
        static readonly List<WeakReference<CameraBarcodeReaderView>> views = new();

        public CameraBarcodeReaderView()
        {
            lock (views)
                views.Add(new WeakReference<CameraBarcodeReaderView>(this));
        }

        /// <summary>Raised with what the camera read.</summary>
        public event EventHandler<BarcodeDetectionEventArgs> BarcodesDetected;

        /// <summary>A view reports scans only while true.</summary>
        public bool IsDetecting { get; set; } = true;

        /// <summary>
        /// The camera reads a QR code holding <paramref name="text"/>: every detecting view that is on a window
        /// raises BarcodesDetected. Call it on the UI thread.
        /// </summary>
        public static void ReportScan(string text)
        {
            List<CameraBarcodeReaderView> live;
            lock (views)
            {
                views.RemoveAll(view => !view.TryGetTarget(out _));
                live = views.Select(view => view.TryGetTarget(out var target) ? target : null)
                    .Where(view => view?.Window != null && view.IsDetecting).ToList();
            }
            foreach (var view in live)
                view.BarcodesDetected?.Invoke(view, new BarcodeDetectionEventArgs(new[] { new BarcodeResult(text, BarcodeFormat.QR_CODE) }));
        }
    }

    public static class AppHostBuilderExtensions
    {
        /// <summary>The stand-in's camera view needs no platform handler.</summary>
        public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
    }
}

namespace ZXing.Net.Maui
{
    public class BarcodeDetectionEventArgs(BarcodeResult[] results) : EventArgs
    {
        public BarcodeResult[] Results { get; } = results;
    }

    public class BarcodeResult(string value, ZXing.BarcodeFormat format)
    {
        public string Value { get; } = value;

        public ZXing.BarcodeFormat Format { get; } = format;
    }
}
