// Stand-in for the phone's browser sign-in (WebAuthenticator): follows the sign-in's redirects to the app's callback.
using System.Net;
using Microsoft.Maui.Authentication;

namespace ZALREVIA.Phone;

class SignInAuthenticator : IWebAuthenticator
{
    public Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions options) => AuthenticateAsync(options, CancellationToken.None);

    public async Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions options, CancellationToken token)
    {
        Console.WriteLine("[sign-in] " + options.Url);
        using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() });
        var url = options.Url;
        // No browser page is shown: only redirects reached by GET are followed, for at most 20
        // hops, and otherwise the sign-in ends with TaskCanceledException.
        for (int hop = 0; hop < 20; hop++)
        {
            using var response = await http.GetAsync(url, token);
            if (response.Headers.Location is not { } location) break;
            url = location.IsAbsoluteUri ? location : new Uri(url, location);
            if (IsCallback(url, options.CallbackUrl)) return new WebAuthenticatorResult(url);
        }
        throw new TaskCanceledException("The sign-in did not reach " + options.CallbackUrl);
    }

    static bool IsCallback(Uri url, Uri callback) =>
        url.ToString().StartsWith(callback.ToString(), StringComparison.OrdinalIgnoreCase)
        || callback.Scheme is not ("http" or "https") && url.Scheme == callback.Scheme;
}
