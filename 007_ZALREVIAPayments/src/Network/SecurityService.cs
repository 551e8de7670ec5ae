/*
 * Requests tokens from the backend through the shared NetworkManager: GetToken fetches one for the
 * given idnp, and TryChangeRole exchanges the stored refresh token for one under another role.
 * Both first check for internet access and set the session token on a new manager. They wrap a
 * success body, read as a JSON string, or the decoded error in RequestResult. No internet, or any
 * thrown exception, yields null instead.
 */
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Utilities;
using Newtonsoft.Json;
using System.Net.Http.Json;
using Logg = ZALREVIA.Shared.Utility.Logg;
using NetworkManager = ZALREVIA.Shared.Networking.NetworkManager;

namespace ZALREVIA.Payments.Network;

public class SecurityService
{

    /// <summary>
    /// Callers must handle null as well as an error result.
    /// </summary>
    public async Task<RequestResult<string>> GetToken(string idnp)
    {
        try
        {
            NetworkAccess accessType = Connectivity.Current.NetworkAccess;
            if (accessType == NetworkAccess.Internet)
            {
                NetworkManager networkManager = new NetworkManager();
                networkManager.SetSessionToken();
                string url = NetworkConstants.BasePath + "/v1/token";
                var data = new Dictionary<string, string>
                {
                    {"idnp", idnp}
                };

                var result = await networkManager.GetRequest(url, data,true,true,true,true);
                NetworkManager.PrintDebug(result);

                if (result.IsSuccessStatusCode)
                {
                    // Only a success body is read as a JSON string; an error body goes to DeserializeError.
                    return new RequestResult<string>(await result.Content.ReadFromJsonAsync<string>());
                }
                return new RequestResult<string>(await NetworkManager.DeserializeError(result));
            }
            // Any access other than Internet, such as Local or ConstrainedInternet, returns null
            // without sending a request.
            return null;

        }
        catch (Exception)
        {
            // Exceptions, including a failed body read, are swallowed and reported as null.
            return null;
        }
    }
    /// <summary>
    /// Sends the refresh token from SecureStorage with roleIdentifier as Idno and the isLegal flag.
    /// </summary>
    public async Task<RequestResult<string>> TryChangeRole(string roleIdentifier, bool isLegal = false)
    {
        try
        {
            NetworkAccess accessType = Connectivity.Current.NetworkAccess;
            if (accessType == NetworkAccess.Internet)
            {
                NetworkManager manager = new NetworkManager();

                manager.SetSessionToken();

                // GetAsync returns null when no refresh token is stored; Contains then throws, and
                // the catch returns null.
                string refreshToken = await SecureStorage.GetAsync("refresh_token");
                // Form-URL decoding turns '+' into a space, so each space is put back as '+'.
                if (refreshToken.Contains(" "))
                {
                    refreshToken = refreshToken.Replace(" ", "+");
                }

                string url = NetworkConstants.BasePath + "/v1/authorization/jwt/refreshroletoken";
                var data = new Dictionary<string, object>
                {
                    { "refreshToken", refreshToken },
                    { "isLegal", isLegal},
                    { "Idno", roleIdentifier }
                };

                var result = await manager.PostRequest(url, data, true,true,true);
                Logg.Log("Response from change role: " + result.StatusCode);
                NetworkManager.PrintDebug(result);
                if (result.IsSuccessStatusCode)
                {
                    // As in GetToken, only a success body is read as a JSON string.
                    return new RequestResult<string>(await result.Content.ReadFromJsonAsync<string>());
                }
                return new RequestResult<string>(await NetworkManager.DeserializeError(result));
            }
            return null;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
