/*
 * Fetches contraventions from "/v2/contraventions", optionally limited to a date range. It builds
 * the request parameters from forceUpdate plus optional From and To bounds, each stretched to
 * cover whole days. It then makes an authenticated GET and dumps the response with
 * NetworkManager.PrintDebug rather than logging the body. Success yields the deserialized
 * DataResult, and anything else yields null.
 */
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Utility;
using System;
using System.Net;
using System.Net.Http.Json;
using System.Web;

namespace ZALREVIA.MyData.Src.ApiServices
{
    public class ContraventionService
    {
        public async Task<DataResult<List<ContraventionModel>?>> GetContraventionList(
            DateTime? From, DateTime? To, bool forceUpdate = false, bool tryAfterAuth = true, bool showAuth = true)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var manager = new NetworkManager();
                    var url = NetworkConstants.BasePath + "/v2/contraventions";
                    // forceUpdate is always sent; the date keys are added only when their argument
                    // has a value.
                    var querys = new Dictionary<string, string>();

                    querys.Add("forceUpdate", forceUpdate.ToString());

                    // The lower bound is the start of the given day with a fixed " 00:00:01" time
                    // appended. A day D is sent as "D 00:00:01" in yyyy-MM-dd form, and the
                    // time-of-day of From is ignored.
                    if (From != null)
                        querys.Add("From", From?.ToString("yyyy-MM-dd") + " 00:00:01");
                    // The upper bound uses " 23:59:59" on its own day, so a From and To on the
                    // same day cover that whole day.
                    if (To != null)
                        querys.Add("To", To?.ToString("yyyy-MM-dd") + " 23:59:59");

                    var response = await manager.GetRequest
                    (
                       url,
                       querys
                       , requiredAuth: true,
                       repeatRequest: true,
                       tryAfterAuth: tryAfterAuth,
                       showAuthPopup: showAuth
                   );

                    // Debug output comes from PrintDebug here instead of the Logg.Log body logging
                    // used by the sibling services.
                    NetworkManager.PrintDebug(response);
                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadFromJsonAsync<DataResult<List<ContraventionModel>?>>();
                    }
                    else
                        return null;

                }
                else
                    return null;

            }
            catch (Exception ex)
            {

                // Network or deserialization exceptions are reduced to null.
                return null;
            }
        }
    }
}
