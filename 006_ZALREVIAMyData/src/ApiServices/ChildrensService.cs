/*
 * Loads the user's list of children from "/v2/children" with an authenticated GET through
 * NetworkManager. It follows the same pattern as the other list services. The forceUpdate flag is
 * sent as a request parameter and the raw body is logged. A successful response is deserialized
 * into DataResult<List<ChildrenModel>>, and offline, non-success or exception cases return null.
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
    public class ChildrensService
    {
        /// <summary>
        /// tryAfterAuth and showAuth are forwarded to NetworkManager as its tryAfterAuth and
        /// showAuthPopup flags.
        /// </summary>
        public async Task<DataResult<List<ChildrenModel>?>> GetChildrensList(bool forceUpdate = false, bool tryAfterAuth = true, bool showAuth = true)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var manager = new NetworkManager();
                    var url = NetworkConstants.BasePath + "/v2/children";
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
                    string responseBody = await response.Content.ReadAsStringAsync();
                    Logg.Log("Response from API: " + responseBody);

                    if (response.IsSuccessStatusCode)
                    {
                        // A JSON body of "null" also deserializes to null here, giving the same
                        // result as a failed request.
                        return await response.Content.ReadFromJsonAsync<DataResult<List<ChildrenModel>>?>();
                    }
                    else
                        return null;

                }
                else
                    return null;

            }
            catch (Exception ex)
            {

                // Any exception, such as malformed JSON, becomes a null result.
                return null;
            }
        }
    }
}
