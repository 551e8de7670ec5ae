// Stand-in for Sentry.Maui's UseSentry: starts the served Sentry SDK with the options the app gives.
namespace Sentry;

public static class SentryMauiAppBuilderExtensions
{
    public static MauiAppBuilder UseSentry(this MauiAppBuilder builder, Action<SentryOptions> configure)
    {
        SentrySdk.Init(configure);
        return builder;
    }
}
