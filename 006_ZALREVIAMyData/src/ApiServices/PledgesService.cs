/*
 * Loads the user's pledges from "/v2/pledges" with an authenticated GET through NetworkManager,
 * sending forceUpdate as a request parameter. It logs the raw body. Success returns the
 * deserialized DataResult<List<PledgeModel>>, while offline, non-success or exception cases return
 * null.
 */
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Utility;
using System;
using System.Net.Http.Json;


namespace ZALREVIA.MyData.Src.ApiServices
{
    public class PledgesService
    {
        /// <summary>
        /// tryAfterAuth and showAuth are forwarded to NetworkManager as its tryAfterAuth and
        /// showAuthPopup flags.
        /// </summary>
        public async Task<DataResult<List<PledgeModel>?>?> GetPledgesList(bool forceUpdate = false, bool tryAfterAuth = true, bool showAuth = true)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {



                    var manager = new NetworkManager();
                    var url = NetworkConstants.BasePath + "/v2/pledges";
                    // forceUpdate becomes the string "True" or "False".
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
                    // The raw body is logged regardless of status.
                    string responseBody = await response.Content.ReadAsStringAsync();
                    Logg.Log("Response from API: " + responseBody);

                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadFromJsonAsync<DataResult<List<PledgeModel>?>?>();
                    }
                    else
                        return null;

                }
                else
                    return null;

            }
            catch (Exception ex)
            {

                // Any exception, including a body that does not match the model, yields null.
                return null;
            }
        }


    }
}
