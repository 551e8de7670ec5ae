/*
 * Loads the user's permits from "/v2/permits" with an authenticated GET through NetworkManager,
 * sending forceUpdate as a request parameter. It logs the raw body. It returns the deserialized
 * DataResult<List<PermitModel>> on success, or null when offline, on a non-success status, or
 * after an exception.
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
    public class PermitsService
    {
        /// <summary>
        /// tryAfterAuth and showAuth are passed through to NetworkManager unchanged, as its
        /// tryAfterAuth and showAuthPopup flags.
        /// </summary>
        public async Task<DataResult<List<PermitModel>?>?> GetPermitsList(bool forceUpdate = false, bool tryAfterAuth = true, bool showAuth = true)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {



                    var manager = new NetworkManager();
                    var url = NetworkConstants.BasePath + "/v2/permits";
                    // forceUpdate is sent as "True" or "False".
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
                    // The body is logged before the status check, so failed responses appear in
                    // the log too.
                    string responseBody = await response.Content.ReadAsStringAsync();
                    Logg.Log("Response from API: " + responseBody);

                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadFromJsonAsync<DataResult<List<PermitModel>?>?>();
                    }
                    else
                        return null;

                }
                else
                    return null;

            }
            catch (Exception ex)
            {

                // Network and JSON exceptions are both reduced to null.
                return null;
            }
        }


    }
}
