/*
 * Requests a pension calculation from the "/v2/pension-quantum" endpoint. It passes the completed
 * and potential contribution periods and the expected monthly income as GET parameters. Like the
 * other API services, it checks connectivity first and logs the raw body. A successful response is
 * wrapped in a RequestResult; in every other case, including offline, the method returns null.
 */
using ZALREVIA.MyData.Src.Models;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Utility;
using System;
using System.Globalization;
using System.Net.Http.Json;
using System.Web;

namespace ZALREVIA.MyData.Src.ApiServices
{
    public class CalculatorPensionService
    {
        /// <summary>
        /// The parameter names are reused verbatim as request keys below, so renaming them changes
        /// nothing on the wire, but renaming the dictionary keys does. Unlike the list services,
        /// auth retry and the auth popup are always on here.
        /// </summary>
        public async Task<RequestResult<CalculatorPensionModel>?> CalculatePension
            (double CompletedContributionPriod, double PotentialContributionPeriod, int PotentialMonthlyIncome)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var manager = new NetworkManager();
                    
                    var url = NetworkConstants.BasePath + "/v2/pension-quantum";
                    // The doubles are formatted with the invariant culture, so 12.5 is always sent
                    // as "12.5" whatever the device culture. Query key names must match the server
                    // exactly, including the spelling of CompletedContributionPriod.
                    var response = await manager.GetRequest
                    (
                       url,
                       new Dictionary<string, string>
                       {
                            { "CompletedContributionPriod", CompletedContributionPriod.ToString(CultureInfo.InvariantCulture) },
                            { "PotentialContributionPeriod", PotentialContributionPeriod.ToString(CultureInfo.InvariantCulture) },
                            { "PotentialMonthlyIncome", PotentialMonthlyIncome.ToString() },
                       }
                       , requiredAuth: true,
                       repeatRequest: true,
                       tryAfterAuth: true,
                       showAuthPopup: true
                   );
                    // The full response body is logged before the status check, so error bodies
                    // are logged as well.
                    string responseBody = await response.Content.ReadAsStringAsync();
                    Logg.Log("Response from API: " + responseBody);

                    if (response.IsSuccessStatusCode)
                    {
                        // A successful body is deserialized straight into CalculatorPensionModel
                        // rather than a DataResult, then wrapped in RequestResult. A "null" JSON
                        // body would yield a RequestResult holding null, not a null result.
                        return new RequestResult<CalculatorPensionModel>(await response.Content.ReadFromJsonAsync<CalculatorPensionModel>());
                    }
                    else
                        return null;

                }
                else
                    return null;

            }
            catch (Exception ex)
            {

                // Exceptions from the network call or from JSON parsing both collapse to null
                // here.
                return null;
            }
        }


    }
}
