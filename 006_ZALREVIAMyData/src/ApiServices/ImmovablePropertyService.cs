/*
 * Retrieves the user's real-estate records from "/v2/real-estate" with an authenticated GET
 * through NetworkManager, sending forceUpdate as a request parameter. The response is dumped
 * through NetworkManager.PrintDebug. On success the JSON is deserialized into
 * DataResult<List<ImmovablePropertyModel>>. Offline, non-success or exception cases return null.
 */
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Utility;
using System;
using System.Net.Http.Json;
using System.Web;

namespace ZALREVIA.MyData.Src.ApiServices
{
    public class ImmovablePropertyService
    {
        /// <summary>
        /// tryAfterAuth and showAuth are forwarded to NetworkManager as its tryAfterAuth and
        /// showAuthPopup flags.
        /// </summary>
        public async Task<DataResult<List<ImmovablePropertyModel>?>?> GetImmovableList(bool forceUpdate = false, bool tryAfterAuth = true, bool showAuth = true)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var manager = new NetworkManager();
                    var url = NetworkConstants.BasePath + "/v2/real-estate";
                    // forceUpdate is rendered as "True" or "False" by bool.ToString.
                    var response = await manager.GetRequest
                    (
                        url,
                       new Dictionary<string, string>
                       {
                            { "forceUpdate", forceUpdate.ToString() }
                       }
                       , requiredAuth: true,
                       repeatRequest: true,
                       tryAfterAuth: tryAfterAuth,
                       showAuthPopup: showAuth
                   );
                    string responseBody = await response.Content.ReadAsStringAsync();
                    // Diagnostics go through PrintDebug here; the body string read above is not
                    // logged.
                    NetworkManager.PrintDebug(response);

                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadFromJsonAsync<DataResult<List<ImmovablePropertyModel>?>?>();
                    }
                    else
                        return null;

                }
                else
                    return null;

            }
            catch (Exception ex)
            {

                // Any exception from the request or from parsing becomes null.
                return null;
            }

        }
    }
}
