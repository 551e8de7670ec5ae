/*
 * Fetches the public services of one catalog category, filtered by a beneficiary value, and wraps
 * the deserialized list in a RequestResult. Offline devices, non-success status codes and any
 * thrown exception all produce null, so callers must treat null as "no data".
 */
using System;
using System.Net.Http.Json;
using ZALREVIA.PublicServices.ServicesAPI.Models;
using ZALREVIA.Shared.Exceptions;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Serialization;
using ZALREVIA.Shared.Services;

namespace ZALREVIA.PublicServices.ServicesAPI
{

    public class CategoryDetailServicesAPI
    {
        public async Task<RequestResult<CategoryListServicesModel>> GetCategoryServicesList(string categoryId, string category)
        {
            try
            {
                // Only full internet access triggers the request; limited or absent connectivity
                // skips straight to returning null.
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    // network request with status code check, must be success
                    var manager = new NetworkManager();
                    // The category argument is passed to GetRequest as the "beneficiaries"
                    // attribute, while categoryId becomes part of the URL path.
                    var attributes = new Dictionary<string, string>()
                    {
                        {"beneficiaries", category},
                    };
                    var response = await manager.GetRequest(NetworkConstants.BaseMainServicesPath + "/rsspa-api/catalog/categories-by-beneficiary/" + categoryId, attributes, requiredAuth: false,repeatRequest:true,tryAfterAuth: true, showAuthPopup: true);
                    NetworkManager.PrintDebug(response);
                    if(response.IsSuccessStatusCode)
                    {
                        var data = await response.Content.ReadFromJsonAsync<CategoryListServicesModel>();
                        return new RequestResult<CategoryListServicesModel>(data);
                    }
                    else
                    {
                        // The result of DeserializeError is not used, so execution falls through
                        // to return null.
                        NetworkManager.DeserializeError(response);
                    }

                }

                return null;
            }
            catch (Exception ex)
            {
                // Any failure, including JSON deserialization errors, is turned into null.
                return null;
            }
        }
    }
}
