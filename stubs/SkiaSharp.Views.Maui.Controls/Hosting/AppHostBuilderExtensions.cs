// Stand-in for SkiaSharp.Views.Maui's builder call: no page of the app draws with SkiaSharp, so no view needs registering.
namespace SkiaSharp.Views.Maui.Controls.Hosting;

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder) => builder;
}
