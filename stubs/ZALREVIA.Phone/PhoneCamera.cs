// Stand-in for the phone's camera: what it reads goes to the scanner view on the screen.
namespace ZALREVIA.Phone;

static class PhoneCamera
{
    /// <summary>The camera reads a QR code holding <paramref name="text"/> (call on the UI thread).</summary>
    public static void Scan(string text)
    {
        BarcodeScanner.Mobile.CameraView.ReportScan(text);
    }
}
