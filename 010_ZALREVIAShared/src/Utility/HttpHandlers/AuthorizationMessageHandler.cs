using System.Net.Http.Headers;
using ZALREVIA.Shared.Constants;

namespace ZALREVIA.Shared.Utility.HttpHandlers;

/// <summary>
/// Sends the stored access token with each request of the named HTTP client.
/// </summary>
public class AuthorizationMessageHandler : DelegatingHandler
{
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var token = await SecureStorage.GetAsync(SecureStorageKeys.AccessToken);
        if (!string.IsNullOrEmpty(token))
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

        return await base.SendAsync(request, cancellationToken);
    }
}
