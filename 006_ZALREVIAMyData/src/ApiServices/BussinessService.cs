/*
 * Each method fetches the signed-in user's business list from the "/v2/businesses" endpoint under
 * NetworkConstants.BasePath. It makes an authenticated GET through NetworkManager and logs the raw
 * response body. On success it deserializes the JSON into a DataResult wrapper. Offline devices,
 * non-success status codes and any thrown exception all produce null, so a null result does not
 * say which of these happened.
 */
using System.Net.Http.Json;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Utility;
using Microsoft.Extensions.Logging;

using System.Web;

namespace ZALREVIA.MyData.Src.ApiServices
{
    public class BussinessService
    {
        /// <summary>
        /// forceUpdate goes into the request parameters, while tryAfterAuth and showAuth are passed
        /// straight to NetworkManager as its tryAfterAuth and showAuthPopup flags.
        /// </summary>
        public async Task<DataResult<List<BussinessModel>?>?> GetBussinessList(bool forceUpdate = false, bool tryAfterAuth = true, bool showAuth = true)
        {
            try
            {
                // No request is attempted without internet access; the method returns null at
                // once.
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {



                    var manager = new NetworkManager();
                    var url = NetworkConstants.BasePath + "/v2/businesses";
                    // forceUpdate is sent as "True" or "False", the output of bool.ToString.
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
                    Logg.Log("Response from API: " + responseBody);

                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadFromJsonAsync<DataResult<List<BussinessModel>?>?>();
                    }
                    else
                        return null;

                }
                else
                    return null;

            }
            catch (Exception ex)
            {

                // Failed JSON parsing also lands here and becomes null.
                return null;
            }

        }
    }
}
