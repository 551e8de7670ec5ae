/*
 * Loads the user's dossiers from "/v2/dossiers" with an authenticated GET through NetworkManager,
 * sending forceUpdate as a request parameter. It logs the raw body. It returns the deserialized
 * DataResult<List<DossierModel>> on success, or null when offline, on a non-success status, or
 * when an exception is thrown.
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
    public class DossiersService
    {
        /// <summary>
        /// tryAfterAuth and showAuth are forwarded to NetworkManager; forceUpdate is sent as "True"
        /// or "False".
        /// </summary>
        public async Task<DataResult<List<DossierModel>?>> GetDossiersList(bool forceUpdate = false, bool tryAfterAuth = true, bool showAuth = true)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var manager = new NetworkManager();
                    var url = NetworkConstants.BasePath + "/v2/dossiers";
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
                    // The body is read and logged before the status is checked, so failed
                    // responses are logged too.
                    string responseBody = await response.Content.ReadAsStringAsync();
                    Logg.Log("Response from API: " + responseBody);

                    if (response.IsSuccessStatusCode)
                    {
                        // Only a success status reaches deserialization; JSON that does not match
                        // the model throws and is handled below.
                        return await response.Content.ReadFromJsonAsync<DataResult<List<DossierModel>?>?>();
                    }
                    else
                        return null;

                }
                else
                    return null;

            }
            catch (Exception ex)
            {

                // Every exception, whether from the network or from parsing, becomes null.
                return null;
            }
        }


    }
}
