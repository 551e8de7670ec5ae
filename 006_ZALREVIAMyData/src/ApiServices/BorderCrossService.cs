/*
 * Fetches the border-crossing list from the v2 endpoint and deserializes the JSON body into a
 * DataResult of BorderCrossModel items. The query always carries forceUpdate and isCustomPeriod,
 * and the date bounds are added only when they have values. Callers get null instead of an
 * exception when the device is offline, when the status is not a success, or when anything throws.
 */
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Networking;
using Microsoft.Maui.Networking;
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace ZALREVIA.MyData.Src.ApiServices
{
    public class BorderCrossService
    {
        public async Task<DataResult<List<BorderCrossModel>>> GetCrossingList(DateTime? from, DateTime? to, bool isCustomPeriod, bool forceUpdate = false, bool tryAfterAuth = true, bool showAuth = true, bool isMainRequest = false)
        {
            try
            {
                // The connectivity check comes before any request, so an offline device returns
                // null without making the call.
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    NetworkManager networkManager = new NetworkManager();
                    var url = NetworkConstants.BasePath + "/v2/border-crossing";
                    // bool.ToString yields "True" or "False", so the server receives capitalised
                    // flags.
                    var param = new Dictionary<string, string>()
                    {
                        { "forceUpdate", forceUpdate.ToString() },
                        { "isCustomPeriod", isCustomPeriod.ToString() }
                    };

                    // Main requests send bare yyyy-MM-dd dates. Other requests widen each bound to
                    // cover the whole day, so From becomes "yyyy-MM-dd 00:00:01" and To becomes
                    // "yyyy-MM-dd 23:59:59".
                    if (isMainRequest)
                    {
                        if (from.HasValue) param["From"] = from?.ToString("yyyy-MM-dd");
                        if (to.HasValue) param["To"] = to?.ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        if (from.HasValue) param["From"] = from?.ToString("yyyy-MM-dd") + " 00:00:01";
                        if (to.HasValue) param["To"] = to?.ToString("yyyy-MM-dd") + " 23:59:59";
                    }

                    var result = await networkManager.GetRequest(url, param, true, true, tryAfterAuth, showAuth);
                    NetworkManager.PrintDebug(result);

                    if (result.IsSuccessStatusCode)
                    {
                        var deserialized = await result.Content.ReadFromJsonAsync<DataResult<List<BorderCrossModel>>>();
                        return deserialized;
                    }
                    else return null;
                }
                else return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
