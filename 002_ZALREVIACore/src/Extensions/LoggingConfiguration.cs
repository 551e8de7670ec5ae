/*
 * Hooks Sentry error and performance reporting into the MAUI builder, with a fixed project key and
 * every event tagged with the Live environment.
 */
using Sentry;

namespace ZALREVIA.Core.Extensions
{
    public static class LoggingConfiguration
    {
        public static MauiAppBuilder AddLoggingLibrary(this MauiAppBuilder builder)
        {
            builder.UseSentry(options =>
            {
                options.Dsn = "https://<SENTRY_PUBLIC_KEY>@sentry.example/<PROJECT_ID>";
                options.Environment = "Live";
                options.TracesSampleRate = 1.0; // Record every transaction (100% sampling rate) for detailed performance metrics
            });
            return builder;
        }
    }
}
