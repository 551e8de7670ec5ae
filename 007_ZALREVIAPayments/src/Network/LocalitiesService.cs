/*
 * Fetches region pages and the localities within a region. Both methods require full internet
 * access, build a fresh NetworkManager, set the session token on it and then send one GET with
 * query parameters. Success returns the deserialized data, a non-success status returns a
 * RequestResult carrying the server's deserialized error, offline returns null, and exceptions
 * propagate to the caller.
 */
using System.Net.Http.Json;
using ZALREVIA.Shared.Networking.Models.Common;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Utility;

namespace ZALREVIA.Payments.Network;

public class LocalitiesService
{
    /// <summary>
    /// Paging values are sent as strings, e.g. pageNumber 2 and pageSize 10 give PageNumber=2 and
    /// PageSize=10; Name carries the search text and is null when no search is given.
    /// </summary>
    public async Task<RequestResult<PaginatedList<Locality>>?> GetRegions(int pageNumber = 1, int pageSize = 10, string searchQuery = null)
    {
        try
        {
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                return null;
            }

            NetworkManager manager = new NetworkManager();

            // The token is set on this new manager before the request is sent, since each call
            // creates its own manager and no state carries over between calls.
            manager.SetSessionToken();

            string url = NetworkConstants.BasePath + "/v1/regions";

            Dictionary<string, string> param = new Dictionary<string, string>()
            {
                {"PageNumber",pageNumber.ToString()},
                {"PageSize",pageSize.ToString()},
                {"Name",searchQuery},
            };

            HttpResponseMessage result = await manager.GetRequest(url, param);
            string readAsStringAsync = await result.Content.ReadAsStringAsync();

            NetworkManager.PrintDebug(result);


            if (result.IsSuccessStatusCode)
            {
                var data = await result.Content.ReadFromJsonAsync<PaginatedList<Locality>>();
                return new RequestResult<PaginatedList<Locality>>(data);
            }
            else
            {
                // The (object) cast makes overload resolution pick the RequestResult constructor
                // taking object, so the deserialized error goes to that overload rather than a
                // typed-data one.
                return new RequestResult<PaginatedList<Locality>>((object)NetworkManager.DeserializeError(result));
            }
        }
        catch (Exception ex)
        {

            // Only the inner exception is rethrown. If it is null, the original exception is
            // rethrown with its stack intact.
            if (ex.InnerException == null)
                throw;
            throw ex.InnerException;
        }
    }

    /// <summary>
    /// Returns every locality of one region as a flat list with no paging; regionId is passed as a
    /// query parameter.
    /// </summary>
    public async Task<RequestResult<List<Locality>>?> GetLocalities(string regionId)
    {
        try
        {
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                return null;
            }

            NetworkManager manager = new NetworkManager();

            manager.SetSessionToken();

            string url = NetworkConstants.BasePath + "/v1/localitites";

            Dictionary<string, string> param = new Dictionary<string, string>()
            {
                {"regionId",regionId},
            };

            HttpResponseMessage result = await manager.GetRequest(url,param);
            string readAsStringAsync = await result.Content.ReadAsStringAsync();

            NetworkManager.PrintDebug(result);


            if (result.IsSuccessStatusCode)
            {
                var data = await result.Content.ReadFromJsonAsync<List<Locality>>();
                return new RequestResult<List<Locality>>(data);
            }
            else
            {
                // Same error path as GetRegions: the deserialized server error is wrapped through
                // the object-typed constructor.
                return new RequestResult<List<Locality>>((object)NetworkManager.DeserializeError(result));
            }
        }
        catch (Exception ex)
        {

            if (ex.InnerException == null)
                throw;
            throw ex.InnerException;
        }
    }

}
