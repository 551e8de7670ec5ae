using ZALREVIA.Shared.Constants;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.Utility.HttpHandlers;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
#if ANDROID
using Xamarin.Android.Net;
#endif

namespace ZALREVIA.Core.Extensions
{
    public static class HttpClientExtensions
    {
        public static MauiAppBuilder AddHttpClient(this MauiAppBuilder builder)
        {
            // If no base URL is configured, the named client is never registered and later lookups
            // by that name get an unconfigured client.
            string? baseUri = builder.Configuration["ZalreviaBaseUrl"];
            if (string.IsNullOrWhiteSpace(baseUri))
                return builder;

            // The language is read once at startup, so a later change only takes effect after a
            // restart.
            var language = Preferences.Get("language", "ro");

            builder.Services.AddHttpClient(HttpClientNames.ZalreviaHttpClient, client =>
            {
                client.BaseAddress = new Uri(baseUri);
                client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(language));
            })
            .AddHttpMessageHandler<AuthorizationMessageHandler>()
            .ConfigurePrimaryHttpMessageHandler(GetInsecureHandler);

            return builder;
        }

        /// <summary>
        /// Returns the default Android native handler, which keeps platform certificate validation.
        /// </summary>
        public static HttpClientHandler GetInsecureHandler()
        {
#if ANDROID
            return new AndroidClientHandler();
#else
            return new HttpClientHandler();
#endif
        }
    }
}
