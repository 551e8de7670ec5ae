/*
 * Signs the user in through the platform web authenticator and copies the returned properties into
 * secure storage and preferences, where the rest of the app reads them. Sign-in state is judged
 * only by whether a token is stored, and token refresh is handed to NetworkManager.
 */
using ZALREVIA.Shared.Constants;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Networking;

namespace ZALREVIA.Shared.Services;

/// <summary>
/// The MSign sign-in through the system browser, and the tokens and names it leaves in storage.
/// </summary>
public class AuthenticationService : IAuthenticationService
{
    /// <summary>
    /// True when either token is stored, so a user with only a refresh token still counts as signed
    /// in.
    /// </summary>
    public async Task<bool> IsAuthenticated() =>
        !string.IsNullOrEmpty(await SecureStorage.GetAsync(SecureStorageKeys.AccessToken))
        || !string.IsNullOrEmpty(await SecureStorage.GetAsync(SecureStorageKeys.RefreshToken));

    public async Task<Tuple<bool, string>> Authenticate()
    {
        try
        {
            // Opens the login URL in the system browser and waits until the browser returns to the
            // callback scheme with the result properties.
            var result = await WebAuthenticator.Default.AuthenticateAsync(
                new Uri(NetworkConstants.BasePath + "/v1/authorization/login"), new Uri("mpass-auth://callback"));
            var values = result.Properties;

            // Both tokens are read through the indexer, so a result missing either one throws
            // KeyNotFoundException. The profile fields below fall back to empty strings instead.
            await SecureStorage.SetAsync(SecureStorageKeys.AccessToken, values["access_token"]);
            await SecureStorage.SetAsync(SecureStorageKeys.RefreshToken, values["refresh_token"]);
            await SecureStorage.SetAsync(SecureStorageKeys.FirstName, values.GetValueOrDefault("first_name", ""));
            await SecureStorage.SetAsync(SecureStorageKeys.LastName, values.GetValueOrDefault("last_name", ""));
            await SecureStorage.SetAsync(SecureStorageKeys.NameIdentifier, values.GetValueOrDefault("idnp", ""));
            await SecureStorage.SetAsync(SecureStorageKeys.Email, values.GetValueOrDefault("email", ""));

            // The companies come as the rest of the app reads them: "name+idno" entries joined by
            // commas, absent when the citizen has none.
            var companies = values.GetValueOrDefault("company_data");
            // An empty or missing value removes any stored entry instead of storing an empty
            // string.
            if (string.IsNullOrEmpty(companies))
                SecureStorage.Remove(SecureStorageKeys.CompanyData);
            else
                await SecureStorage.SetAsync(SecureStorageKeys.CompanyData, companies);
            // The flag mirrors whether companies were stored, so code that reads HasCompany does
            // not have to parse CompanyData.
            Preferences.Set(SharedPreferenceNames.HasCompany, !string.IsNullOrEmpty(companies));

            return Tuple.Create(true, string.Empty);
        }
        catch (TaskCanceledException exception)
        {
            // Cancelling the browser lands here and returns false with the exception message. Any
            // other exception reaches the caller.
            return Tuple.Create(false, exception.Message);
        }
    }

    /// <summary>
    /// Without a refresh token it returns false at once and sends no request. Otherwise the result
    /// is whatever NetworkManager's refresh reports.
    /// </summary>
    public async Task<bool> EnsureFreshAccessToken() =>
        !string.IsNullOrEmpty(await SecureStorage.GetAsync(SecureStorageKeys.RefreshToken))
        && await new NetworkManager().RefreshAccessToken();
}
