/*
 * Loads the full details of one public service by its code from the public-service endpoint,
 * without authentication, and returns a ServiceDetailsModel wrapped in RequestResult on a success
 * status. Being offline, a failed status or any exception returns null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using ZALREVIA.PublicServices.ServicesAPI.Models;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Networking.Services;
using Microsoft.Maui.Networking;

namespace ZALREVIA.PublicServices.ServicesAPI;

public class ServiceDetailsAPI
{
    public async Task<RequestResult<ServiceDetailsModel>> GetServiceDetails(string serviceCode)
    {
        try
        {
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                NetworkManager networkManager = new NetworkManager();
                // serviceCode becomes the last path segment by plain string concatenation, so a
                // null or empty code gives a URL ending in "/code/".
                var url = NetworkConstants.BaseMainServicesPath + "/rsspa-api/public-service/code/" + serviceCode;
                // No query parameters are sent, but GetRequest is still passed an empty
                // dictionary.
                var queryParams = new Dictionary<string, string>()
                {
                };
                HttpResponseMessage response = await networkManager.GetRequest(url, queryParams, requiredAuth: false, true, true, true);
                NetworkManager.PrintDebug(response);

                if (response.IsSuccessStatusCode)
                {
                    return new RequestResult<ServiceDetailsModel>(
                        await response.Content.ReadFromJsonAsync<ServiceDetailsModel>());
                }
                else
                {
                    // As in the search call, the error response is passed to DeserializeError and
                    // null is returned.
                    NetworkManager.DeserializeError(response);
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
            return null;
        }
    }
}
