/*
 * Calls the compensation and banner endpoints. Each method checks connectivity, creates a
 * NetworkManager and sends through it, so 401 refresh and popup handling apply, then turns the
 * response into a RequestResult or null. Failures are handled differently: CheckEligibility
 * returns the server's error text, while VerifyRequestStatus and GetCompensationBankAccounts
 * return null on a non-success status. CreateCompensationRequest and GetDashboardBanners parse the
 * body without checking the status. Any exception, including a body that fails to parse, ends as
 * null.
 */
using Microsoft.Maui.Controls;
using System.Text.Json;
using ZALREVIA.Shared.Networking.Models.Compensations.RequestModels;
using ZALREVIA.Shared.Networking.Models.Compensations.ResponseModels;
using ZALREVIA.Shared.Networking.Models.Banners.ResponseModels;
using ZALREVIA.Shared.Utility;
using System.Net.Http.Json;

namespace ZALREVIA.Shared.Networking.Services
{
    public class DashboardApiService
    {
        /// <summary>
        /// Posts the list of company ids as a bare JSON array. Null means offline or an exception;
        /// a non-success status gives the error constructor with the deserialized error.
        /// </summary>
        public async Task<RequestResult<List<CompanyEligibilityResponse>>> CheckEligibility(
                    List<string> companiesList)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    return null;
                }
                
                NetworkManager networkManager = new NetworkManager();
                var url = NetworkConstants.BasePath + "/v1/fod/verify-companies-eligibility";

                var responseMessage = await networkManager.PostRequest(url, companiesList);
                NetworkManager.PrintDebug(responseMessage);

                if (responseMessage.IsSuccessStatusCode)
                {
                    return new RequestResult<List<CompanyEligibilityResponse>>(
                        await responseMessage.Content.ReadFromJsonAsync<
                        List<CompanyEligibilityResponse>>());
                }

                // Reached for any non-success status, including a 401 left over after refresh and
                // popup handling.
                return new RequestResult<List<CompanyEligibilityResponse>>(
                    await NetworkManager.DeserializeError(responseMessage));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<RequestResult<CompensationStatusResponse>> VerifyRequestStatus(
            CompensationStatusRequest request)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    return null;
                }

                NetworkManager networkManager = new NetworkManager();
                var url = NetworkConstants.BasePath + "/v1/fod/verify-request-status";

                var responseMessage = await networkManager.PostRequest(url, request);

                NetworkManager.PrintDebug(responseMessage);

                try
                {
                    // The body is parsed before the status is checked. An error body that does not
                    // fit CompensationStatusResponse throws here and is logged as a
                    // deserialization error; one that fits is thrown away by the status test
                    // below.
                    var result = await responseMessage.Content.ReadFromJsonAsync<CompensationStatusResponse>();

                    return responseMessage.IsSuccessStatusCode
                        ? new RequestResult<CompensationStatusResponse>(result)
                        : null;
                }
                catch (Exception ex)
                {
                    Logg.Log("Deserialization error: " + ex.Message);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Request failures and refresh exceptions land here; only the stack trace is
                // logged.
                Logg.Log(ex.StackTrace);
                return null;
            }
        }

        public async Task<RequestResult<CompensationMessageResponse>> CreateCompensationRequest(
            CompensationRequest request)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    return null;
                }

                NetworkManager networkManager = new NetworkManager();
                var url = NetworkConstants.BasePath + "/v1/fod/create-request";

                var responseMessage = await networkManager.PostRequest(url, request);
                await NetworkManager.PrintDebug(responseMessage);

                // The status code is not consulted: whatever body comes back is parsed as
                // CompensationMessageResponse and wrapped as data. This read sits outside the
                // inner try, so a parse failure reaches the outer catch, and the inner catch
                // guards only the constructor.
                var apiResponse = await responseMessage.Content.ReadFromJsonAsync<CompensationMessageResponse>();

                try
                {
                    return new RequestResult<CompensationMessageResponse>(apiResponse);
                }
                catch (Exception ex)
                {
                    Logg.Log("Deserialization error: " + ex.Message);
                    return null;
                }
            }
            catch (Exception ex)
            {
                Logg.Log(ex.StackTrace);
                return null;
            }
        }

        public async Task<RequestResult<List<CompensationIbanResponse>>> GetCompensationBankAccounts(string idno)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    return null;
                }

                NetworkManager networkManager = new NetworkManager();
                var url = NetworkConstants.BasePath + "/v1/fod/get-bank-accounts";
                // GetRequest escapes the value, so an idno containing reserved characters stays
                // one parameter; a null idno is sent as idno= with an empty value.
                var queryParameters = new Dictionary<string, string> { { "idno", idno } };

                var responseMessage = await networkManager.GetRequest(url, queryParameters);
                // GetAsync buffers the whole response body, so reading it as a string here does
                // not stop the JSON read below.
                var raw = await responseMessage.Content.ReadAsStringAsync();
                await NetworkManager.PrintDebug(responseMessage);

                try
                {
                    var result = await responseMessage.Content.ReadFromJsonAsync<List<CompensationIbanResponse>>();

                    return responseMessage.IsSuccessStatusCode
                        ? new RequestResult<List<CompensationIbanResponse>>(result)
                        : null;
                }
                catch (Exception ex)
                {
                    Logg.Log("Deserialization error: " + ex.Message);
                    return null;
                }
            }
            catch (Exception ex)
            {
                Logg.Log(ex.StackTrace);
                return null;
            }
        }
        public async Task<RequestResult<List<CarouselBanner>>> GetDashboardBanners()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    return null;
                }

                var networkManager = new NetworkManager();
                var url = $"{NetworkConstants.BasePath}/v1/banners";

                // A null query leaves the URL's query untouched, rather than setting an empty one.
                var responseMessage = await networkManager.GetRequest(url, null);

                try
                {
                    // Read raw response content
                    var json = await responseMessage.Content.ReadAsStringAsync();

                    // Deserialize
                    var options = new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true,
                        AllowTrailingCommas = true
                    };

                    // Parses with System.Text.Json, matching names case-insensitively and allowing
                    // trailing commas, so a body like [ {…}, ] is accepted. The literal null gives
                    // a result whose data is null. The status is not checked, so only a body that
                    // cannot be read as a list reaches the catch below.
                    var result = JsonSerializer.Deserialize<List<CarouselBanner>>(json, options);

                    return new RequestResult<List<CarouselBanner>>(result);
                }
                catch (Exception ex)
                {
                    Logg.Log($"Banner deserialization error: {ex}");
                    return null;
                }
                finally
                {
                    // Runs after either return above, so PrintDebug receives the response whether
                    // parsing succeeded or not.
                    await NetworkManager.PrintDebug(responseMessage);
                }
            }
            catch (Exception ex)
            {
                Logg.Log($"Banner request failed: {ex.Message}");
                return null;
            }
        }

    }
}
