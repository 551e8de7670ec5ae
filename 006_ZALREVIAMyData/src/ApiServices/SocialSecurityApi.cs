/*
 * Fetches social-security transactions from the server and reads the JSON body into a DataResult.
 * It returns null when there is no internet access, when the response status is not a success, or
 * when any exception is thrown. Date bounds become "From" and "To" query values in yyyy-MM-dd
 * form. For requests that are not main requests, those values also get times that cover the whole
 * of each day. The request goes through NetworkManager.GetRequest, which also gets the auth retry
 * and auth display flags.
 */
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.MyData.Src.Models.SocialSecurity;
using ZALREVIA.Shared.Logging;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Utilities;
using Microsoft.Maui.Networking;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace ZALREVIA.MyData.Src.ApiServices
{
    public class SocialSecurityApi
    {
        public async Task<DataResult<List<SocialSecurityTransactionModel>?>?> GetSocialSecurityTransactions(DateTime? from = null, DateTime? to = null, bool forceUpdate = false, bool tryAfterAuth = true, bool showAuth = true, bool isMainRequest = false)
        {
            try
            {
                // The offline check runs before any request is built, so callers cannot tell
                // "offline" apart from a failed call; both give null.
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                    return null;

                NetworkManager networkManager = new NetworkManager();
                string path = NetworkConstants.BasePath + "/v2/social-security";

                Dictionary<string, string> keyValuePairs = new();

                if (isMainRequest)
                {
                    if (from.HasValue) keyValuePairs["From"] = from?.ToString("yyyy-MM-dd");
                    if (to.HasValue) keyValuePairs["To"] = to?.ToString("yyyy-MM-dd");
                }
                else
                {
                    // For a from day D and a to day E, the values become "D 00:00:01" and "E
                    // 23:59:59".
                    if (from.HasValue) keyValuePairs["From"] = from?.ToString("yyyy-MM-dd") + " 00:00:01";
                    if (to.HasValue) keyValuePairs["To"] = to?.ToString("yyyy-MM-dd") + " 23:59:59";
                }

                // bool.ToString yields "True" or "False", and that text is sent as it is.
                keyValuePairs["forceUpdate"] = forceUpdate.ToString();

                HttpResponseMessage httpResponseMessage = await networkManager.GetRequest(path, keyValuePairs, true, true, tryAfterAuth, showAuth);
                NetworkManager.PrintDebug(httpResponseMessage);
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    // If the body cannot be read as JSON, the catch below turns the error into
                    // null.
                    return await httpResponseMessage.Content.ReadFromJsonAsync<DataResult<List<SocialSecurityTransactionModel>?>>();
                }
                else
                    return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
