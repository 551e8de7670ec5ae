/*
 * Searches the public service catalogue by free text. When online, it sends the term as the "Term"
 * query parameter to the public-info search endpoint without authentication, then deserializes the
 * body into a SearchedServiceModel wrapped in RequestResult. Being offline, a failed status or any
 * exception returns null.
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

public class SearchPublicServiceAPI
{
    public async Task<RequestResult<SearchedServiceModel>> SearchPublicService(string text)
    {
        try
        {
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                NetworkManager networkManager = new NetworkManager();
                var url = NetworkConstants.BaseMainServicesPath + "/rsspa-api/search/public-info";
                var queryParams = new Dictionary<string, string>()
                {
                    { "Term", text}
                };
                HttpResponseMessage response = await networkManager.GetRequest(url, queryParams, requiredAuth: false, true, true, true);
                NetworkManager.PrintDebug(response);

                if (response.IsSuccessStatusCode)
                {
                    return new RequestResult<SearchedServiceModel>(
                        await response.Content.ReadFromJsonAsync<SearchedServiceModel>());
                }
                else
                {
                    // On a failed status the response goes to NetworkManager.DeserializeError
                    // before null is returned; whatever that call returns is not used here.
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
            // An exception here returns null with no log entry, unlike the calls in
            // PublicMainServicesAPI.
            return null;
        }
    }
}
