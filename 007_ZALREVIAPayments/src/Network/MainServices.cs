/*
 * Fetches paged lists of services, banks and pay-ins, plus a pay-in search, from the payments
 * backend. Each of the four methods follows one path: require full internet access, create a
 * NetworkManager, set its session token, send a GET with paging parameters, then deserialize the
 * body. Success wraps the page in a RequestResult, a non-success status wraps the server error
 * from NetworkManager.DeserializeError, and offline returns null. Exceptions are rethrown to the
 * caller, as the inner exception when one exists.
 */
using System;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Net.Http;
using ZALREVIA.Payments.Models;
using ZALREVIA.Shared.Networking.Models.Common;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Payments.Models.PaymentsHistory;

namespace ZALREVIA.Payments.Network;

public class MainServices
{
    /// <summary>
    /// Returns one page of services filtered by name; query defaults to an empty string, so an
    /// unfiltered call still passes Name with an empty value to GetRequest.
    /// </summary>
    public async Task<RequestResult<PaginatedList<ServiceModel>>?> FetchServices(string query="",int pageNumber=1,int pageSize=10)
    {
        try
        {
            // Offline returns null rather than an error result, so callers must check for null
            // before reading the RequestResult.
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                return null;
            }

            NetworkManager manager = new NetworkManager();

            // Set before the request so it applies to this call's manager; each method builds its
            // own manager.
            manager.SetSessionToken();

            string url = NetworkConstants.BasePath + "/v1/services";


            // Paging values are sent as text, e.g. page 3 of 10 items gives PageNumber=3 and
            // PageSize=10.
            Dictionary<string, string> param = new Dictionary<string, string>()
            {
                {"PageNumber",pageNumber.ToString()},
                {"PageSize",pageSize.ToString()},
                {"Name",query},
            };

            

            HttpResponseMessage result = await manager.GetRequest(url, param,true,true);
            string readAsStringAsync = await result.Content.ReadAsStringAsync();

            NetworkManager.PrintDebug(result);


            // Any 2xx status counts as success here, not just 200.
            if (result.IsSuccessStatusCode)
            {
                var data = await result.Content.ReadFromJsonAsync<PaginatedList<ServiceModel>>();
                return new RequestResult<PaginatedList<ServiceModel>>(data);
            }
            else
            {
                // The (object) cast steers the call to the RequestResult constructor overload that
                // takes object, keeping the error apart from the typed page.
                return new RequestResult<PaginatedList<ServiceModel>>((object)NetworkManager.DeserializeError(result));
            }
        }
        catch (Exception ex)
        {

            // Rethrowing InnerException drops the outer exception. If it has no inner exception,
            // the original exception is rethrown.
            if (ex.InnerException == null) throw;
            throw ex.InnerException;
        }
    }

    /// <summary>
    /// Returns one page of banks; unlike FetchServices it takes no filter and sends only the paging
    /// parameters.
    /// </summary>
    public async Task<RequestResult<PaginatedList<BankModel>>?> GetBanks(int pageNumber = 1, int pageSize = 10)
    {
        try
        {
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                return null;
            }

            NetworkManager manager = new NetworkManager();

            manager.SetSessionToken();

            string url = NetworkConstants.BasePath + "/v1/banks";


            Dictionary<string, string> param = new Dictionary<string, string>()
            {
                {"PageNumber",pageNumber.ToString()},
                {"PageSize",pageSize.ToString()},
            };



            HttpResponseMessage result = await manager.GetRequest(url, param, true, true);
            string readAsStringAsync = await result.Content.ReadAsStringAsync();

            NetworkManager.PrintDebug(result);


            if (result.IsSuccessStatusCode)
            {
                var data = await result.Content.ReadFromJsonAsync<PaginatedList<BankModel>>();
                return new RequestResult<PaginatedList<BankModel>>(data);
            }
            else
            {
                return new RequestResult<PaginatedList<BankModel>>((object)NetworkManager.DeserializeError(result));
            }
        }
        catch (Exception ex)
        {

            if (ex.InnerException == null) throw;
            throw ex.InnerException;
        }
    }

    /// <summary>
    /// Returns one page of pay-in services from the payin sub-route, with no filtering.
    /// </summary>
    public async Task<RequestResult<PaginatedList<PayinModel>>?> GetPayins(int pageNumber = 1, int pageSize = 10)
    {
        try
        {
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                return null;
            }

            NetworkManager manager = new NetworkManager();

            manager.SetSessionToken();

            string url = NetworkConstants.BasePath + "/v1/services/payin";


            Dictionary<string, string> param = new Dictionary<string, string>()
            {
                {"PageNumber",pageNumber.ToString()},
                {"PageSize",pageSize.ToString()},
            };



            HttpResponseMessage result = await manager.GetRequest(url, param, true, true);
            string readAsStringAsync = await result.Content.ReadAsStringAsync();

            NetworkManager.PrintDebug(result);


            if (result.IsSuccessStatusCode)
            {
                var data = await result.Content.ReadFromJsonAsync<PaginatedList<PayinModel>>();
                return new RequestResult<PaginatedList<PayinModel>>(data);
            }
            else
            {
                return new RequestResult<PaginatedList<PayinModel>>((object)NetworkManager.DeserializeError(result));
            }
        }
        catch (Exception ex)
        {

            if (ex.InnerException == null) throw;
            throw ex.InnerException;
        }
    }

    /// <summary>
    /// Searches pay-ins through a separate search route, sending the text under Query rather than
    /// the Name key that FetchServices uses; an empty query is still passed along.
    /// </summary>
    public async Task<RequestResult<PaginatedList<PayinModel>>?> SearchPayins(string query="", int pageNumber = 1, int pageSize = 10)
    {
        try
        {
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                return null;
            }

            NetworkManager manager = new NetworkManager();

            manager.SetSessionToken();

            string url = NetworkConstants.BasePath + "/v1/services/payin/search";


            Dictionary<string, string> param = new Dictionary<string, string>()
            {
                {"PageNumber",pageNumber.ToString()},
                {"PageSize",pageSize.ToString()},
                {"Query",query},
            };



            HttpResponseMessage result = await manager.GetRequest(url, param, true, true);
            string readAsStringAsync = await result.Content.ReadAsStringAsync();

            NetworkManager.PrintDebug(result);


            if (result.IsSuccessStatusCode)
            {
                var data = await result.Content.ReadFromJsonAsync<PaginatedList<PayinModel>>();
                return new RequestResult<PaginatedList<PayinModel>>(data);
            }
            else
            {
                return new RequestResult<PaginatedList<PayinModel>>((object)NetworkManager.DeserializeError(result));
            }
        }
        catch (Exception ex)
        {

            if (ex.InnerException == null) throw;
            throw ex.InnerException;
        }
    }
}
