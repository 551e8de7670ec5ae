/*
 * Provides two lookups of control records, performed and planned, for a given year and IDNO. Both
 * methods follow the same steps. They check connectivity, build the full query string directly
 * into the URL, make an authenticated GET through NetworkManager and log the body. On success they
 * deserialize a DataResult<List<ControlModel>>. Both return null when offline, on a non-success
 * status, or when an exception is thrown.
 */
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Utility;
using System.Net.Http.Json;

namespace ZALREVIA.MyData.Src.ApiServices
{
    public class ControlsService
    {
        /// <summary>
        /// Returns performed controls for one year and one IDNO, with forceUpdate and the auth
        /// flags handled as in the other services.
        /// </summary>
        public async Task<DataResult<List<ControlModel>?>> GetPerformedList(int year, string idno, bool forceUpdate = false, bool tryAfterAuth = true, bool showAuth = true)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {

                    var manager = new NetworkManager();

                    // Parameters are interpolated into the URL rather than passed as a dictionary.
                    // For year 2023 and forceUpdate false, this gives
                    // "...?Year=2023&IDNO=<idno>&ForceUpdate=False", and the idno text is inserted
                    // as given.
                    var url = NetworkConstants.BasePath + $"/v2/performed-controls?Year={year}&IDNO={idno}&ForceUpdate={forceUpdate}";

                    // Only named arguments are used and no parameter dictionary is passed, because
                    // the query is already in the URL.
                    var response = await manager.GetRequest(url: url,
                        requiredAuth: true,
                        repeatRequest: true,
                        tryAfterAuth: tryAfterAuth,
                        showAuthPopup: showAuth);


                    string responseBody = await response.Content.ReadAsStringAsync();
                    Logg.Log("Response from API: " + responseBody);

                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadFromJsonAsync<DataResult<List<ControlModel>?>?>();

                    }
                    else
                        return null;

                }
                else
                    return null;

            }
            catch (Exception ex)
            {

                // Exceptions from the request or from JSON parsing become null.
                return null;
            }

        }
        /// <summary>
        /// Identical to GetPerformedList except that it targets the planned-controls endpoint; a
        /// change to one method usually needs the same change in the other.
        /// </summary>
        public async Task<DataResult<List<ControlModel>?>> GetPlannedList(int year, string idno, bool forceUpdate = false, bool tryAfterAuth = true, bool showAuth = true)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {

                    var manager = new NetworkManager();

                    // Same query layout as the performed endpoint: Year, IDNO and ForceUpdate,
                    // with the bool rendered as "True" or "False".
                    var url = NetworkConstants.BasePath + $"/v2/planned-controls?Year={year}&IDNO={idno}&ForceUpdate={forceUpdate}";

                    var response = await manager.GetRequest(url: url,
                        requiredAuth: true,
                        repeatRequest: true,
                        tryAfterAuth: tryAfterAuth,
                        showAuthPopup: showAuth);


                    string responseBody = await response.Content.ReadAsStringAsync();
                    Logg.Log("Response from API: " + responseBody);

                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadFromJsonAsync<DataResult<List<ControlModel>?>?>();

                    }
                    else
                        return null;

                }
                else
                    return null;

            }
            catch (Exception ex)
            {

                // Any exception yields null, just as in GetPerformedList.
                return null;
            }

        }

    }
}
