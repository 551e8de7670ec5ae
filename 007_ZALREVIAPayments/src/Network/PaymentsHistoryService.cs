/*
 * Pages through the user's payin and payout history by sending a page number, a page size, a
 * search string and an optional date range as query parameters. Both methods build the parameters
 * the same way but fail differently. Payins returns null for no connectivity, for a non-success
 * status and for any exception. Payouts returns an error result for a non-success status and
 * rethrows exceptions.
 */
namespace ZALREVIA.Payments.Network
{
    using System.Net.Http.Json;
    using ZALREVIA.Shared.Networking.Models.Common;
    using ZALREVIA.Payments.Models.Forms;
    using ZALREVIA.Payments.Models.PaymentsHistory;
    using ZALREVIA.Payments.Utils;
    using ZALREVIA.Shared.Networking;
    using ZALREVIA.Shared.Utility;
    using Newtonsoft.Json;
    using Formatting = Newtonsoft.Json.Formatting;

    public class PaymentsHistoryService
    {
        /// <summary>
        /// By default this asks for page 1, ten items per page, with an empty search string.
        /// </summary>
        public async Task<RequestResult<PaginatedList<PayinHistoryModel>>> GetPayinsHistory(
            int pageNumber = 1,
            int pageSize = 10,
            string query = "",
            DateTime? from = null,
            DateTime? to = null)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }

                NetworkManager networkManager = new NetworkManager();
                networkManager.SetSessionToken();
                string url = NetworkConstants.BasePath + "/v1/payments/payins";

                var query_params = new Dictionary<string, string>
                {
                    { "PageNumber", pageNumber.ToString() },
                    { "PageSize", pageSize.ToString() },
                    { "Query", query },
                };

                // Dates are sent as day strings with a fixed time, so each bound covers a whole
                // day. A from day d becomes "d 00:00:01" and a to day becomes "d 23:59:59", and
                // any time of day in the DateTime is dropped. A bound left null leaves its key out
                // of the query entirely.
                if (from != null)
                {
                    query_params["From"] = from?.ToString("yyyy-MM-dd") + " 00:00:01";
                }

                if (to != null)
                {
                    query_params["To"] = to?.ToString("yyyy-MM-dd") + " 23:59:59";
                }

                HttpResponseMessage response = await networkManager.GetRequest(url, query_params, true, true, true, true);
                NetworkManager.PrintDebug(response);
                // A non-success status returns null, the same as no connectivity, so the caller
                // gets no error detail.
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                return new RequestResult<PaginatedList<PayinHistoryModel>>(
                    await response.Content.ReadFromJsonAsync<PaginatedList<PayinHistoryModel>>());
            }
            catch (Exception)
            {
                // Any exception, including a reply that is not valid JSON for the page type, is
                // swallowed and gives null.
                return null;
            }
        }

        /// <summary>
        /// Same request as GetPayinsHistory against the payouts path. Here a non-success status
        /// gives an error result, and exceptions are rethrown instead of being swallowed.
        /// </summary>
        public async Task<RequestResult<PaginatedList<PayoutHistoryModel>>> GetPayoutsHistory(
            int pageNumber = 1,
            int pageSize = 10,
            string query = "",
            DateTime? from = null,
            DateTime? to = null)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }

                NetworkManager networkManager = new NetworkManager();
                networkManager.SetSessionToken();
                string url = NetworkConstants.BasePath + "/v1/payments/payouts";

                var query_params = new Dictionary<string, string>
                {
                    { "PageNumber", pageNumber.ToString()},
                    { "PageSize", pageSize.ToString() },
                    { "Query", query },
                };

                if (from != null)
                {
                    query_params["From"] = from?.ToString("yyyy-MM-dd") + " 00:00:01";
                }

                if (to != null)
                {
                    query_params["To"] = to?.ToString("yyyy-MM-dd") + " 23:59:59";
                }

                HttpResponseMessage response = await networkManager.GetRequest(url, query_params, true, true, true, true);

                await response.Content.ReadAsStringAsync();
                NetworkManager.PrintDebug(response);
                if (!response.IsSuccessStatusCode)
                {
                    return new RequestResult<PaginatedList<PayoutHistoryModel>>(
                        error: NetworkManager.DeserializeError(response));
                }

                return new RequestResult<PaginatedList<PayoutHistoryModel>>(
                    await response.Content.ReadFromJsonAsync<PaginatedList<PayoutHistoryModel>>());
            }
            catch (Exception ex)
            {
                // Rethrows the inner exception when there is one; otherwise rethrows the
                // original exception with its stack trace.
                if (ex.InnerException == null)
                {
                    throw;
                }

                throw ex.InnerException;
            }
        }
    }
}
