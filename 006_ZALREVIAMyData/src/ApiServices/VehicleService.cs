/*
 * Fetches the user's vehicles from the API's v2 vehicles endpoint and returns the deserialized
 * DataResult, or null. It checks connectivity first, sends the GET through a new NetworkManager,
 * logs the raw body, and deserializes only on a success status. No connectivity, a failed status
 * and any exception all give null, so callers cannot tell these cases apart.
 */
using Microsoft.Maui.Controls;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using ZALREVIA.MyData.Models.Api;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.Networking;

namespace ZALREVIA.MyData.ApiServices;

public class VehicleService
{
    public async Task<DataResult<List<VehicleModel>>?> GetVehicleList(bool forceUpdate = false, bool tryAfterAuth =true, bool showAuth=true)
    {
        try
        {
            // Any state other than full Internet, including ConstrainedInternet, returns null
            // before a request is made.
            if (Microsoft.Maui.Networking.Connectivity.Current.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet)
            {
                return null;
            }
            var url = NetworkConstants.BasePath +"/v2/vehicles";
            var networkManager = new NetworkManager();

            // bool.ToString gives "True" or "False", with a capital first letter.
            Dictionary<string, string> additionalParams = new Dictionary<string, string>
            {
                ["forceUpdate"] = forceUpdate.ToString()
            };

            var response = await networkManager.GetRequest(url, additionalParams, true,true,tryAfterAuth, showAuth);
            var rawJson = await response.Content.ReadAsStringAsync();
            Logg.Log($"Response from API: {rawJson}");


            if (response.IsSuccessStatusCode)
            {
                
                var result = await response.Content.ReadFromJsonAsync<DataResult<List<VehicleModel>>>();
                
                return result;
            }

            return null;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
