// Stand-in for ZXing.Net.Maui's host builder extension: no page uses its camera view (QR codes are read through BarcodeScanner.Mobile's).
namespace ZXing.Net.Maui.Controls
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>The camera reader view needs no platform handler here.</summary>
        public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
    }
}
