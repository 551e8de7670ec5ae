/*
 * Fetches the top-level service categories for citizens (G2C) or for businesses (G2B) from the
 * categories-by-beneficiary endpoint. Both methods follow the same path: check for internet
 * access, create a new NetworkManager, send a GET with the beneficiaries value, print the response
 * for debugging, and deserialize the JSON body into MainServiceModel items. A result is wrapped in
 * RequestResult only on a success status. No connection, a failed status and any exception all
 * yield null, so callers cannot tell these cases apart.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using ZALREVIA.PublicServices.ServicesAPI.Models;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Utility;
using Microsoft.Maui.Networking;

namespace ZALREVIA.PublicServices.ServicesAPI;

public class PublicMainServicesAPI
{
    public async Task<RequestResult<List<MainServiceModel>>> GetMainCitizenServicesList()
    {
        try
        {
            // Any access state other than NetworkAccess.Internet, including constrained or
            // unknown, returns null without sending a request.
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                NetworkManager networkManager = new NetworkManager();
                var url = NetworkConstants.BaseMainServicesPath + "/rsspa-api/catalog/categories-by-beneficiary";
                var queryParams = new Dictionary<string, string>()
                {
                    { "beneficiaries", "G2C" } //get list with main services for citizens
                };
                HttpResponseMessage response = await networkManager.GetRequest(url, queryParams, false, true, true, true);
                NetworkManager.PrintDebug(response);

                if (response.IsSuccessStatusCode)
                {
                    // ReadFromJsonAsync without options uses the System.Text.Json web defaults,
                    // which match property names case-insensitively, so a key like "ro" fills Ro.
                    // A body that is JSON null gives a RequestResult wrapping null.
                    return new RequestResult<List<MainServiceModel>>(
                        await response.Content.ReadFromJsonAsync<List<MainServiceModel>>());
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        catch (Exception e)
        {
            // Only the message is logged, and the caller gets the same null as for an offline
            // device.
            Logg.Log("Failed returned request result: " + e.Message);
            return null;
        }
    }
       
    
    public async Task<RequestResult<List<MainServiceModel>>> GetMainBusinessServicesList()
    {
        try
        {
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                NetworkManager networkManager = new NetworkManager();
                var url = NetworkConstants.BaseMainServicesPath + "/rsspa-api/catalog/categories-by-beneficiary";
                var queryParams = new Dictionary<string, string>()
                {
                    { "beneficiaries", "G2B" } //get list with main services for business
                };
                // This call is the same as the citizen call except for the G2B value.
                HttpResponseMessage response = await networkManager.GetRequest(url, queryParams, false, true, true, true);
                NetworkManager.PrintDebug(response);

                if (response.IsSuccessStatusCode)
                {
                    return new RequestResult<List<MainServiceModel>>(
                        await response.Content.ReadFromJsonAsync<List<MainServiceModel>>());
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        catch (Exception e)
        {
            Logg.Log("Failed returned request result: " + e.Message);
            return null;
        }
    }
}
