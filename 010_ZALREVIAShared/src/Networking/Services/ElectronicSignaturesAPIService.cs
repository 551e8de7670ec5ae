/*
 * Fetches electronic signatures from the profile endpoint, either as a filtered list or as one
 * entry by serial number, through NetworkManager's GET and its 401 handling. Both methods return
 * null when offline or when an exception is thrown. On a non-success status, the list call returns
 * null and the details call returns a result built with the error constructor.
 */
using ZALREVIA.Shared.Utility;
using System.Text.Json;
using Newtonsoft.Json;
using Microsoft.Maui.ApplicationModel;
using ZALREVIA.Shared.Models.API.Profile;
using System.Net.Http.Json;


namespace ZALREVIA.Shared.Networking.Services
{
    public class ElectronicSignaturesAPIService
    {
        public async Task<RequestResult<List<ESignatureModel>>> GetSignatureList(DateTime? From, DateTime? To, bool forceUpdate = false)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    NetworkManager networkManager = new NetworkManager();

                    var url = NetworkConstants.BasePath + "/v1/profile/electronic-signatures";


                    // bool.ToString gives True or False, so the query always carries
                    // forceUpdate=True or forceUpdate=False.
                    Dictionary<string, string> queryParameters = new Dictionary<string, string>() { ["forceUpdate"] = forceUpdate.ToString() };

                    if (From != null)
                    {
                        // From is sent as its date followed by 00:00:01, and To as its date
                        // followed by 23:59:59. The filter therefore runs from one second after
                        // midnight on From to the last second of To. GetRequest percent-escapes
                        // the space and colons.
                        queryParameters["From"] = From?.ToString("yyyy-MM-dd") + " 00:00:01";
                    }
                    if (To != null)
                    {
                        queryParameters["To"] = To?.ToString("yyyy-MM-dd") + " 23:59:59";
                    }

                    var responseMessage = await networkManager.GetRequest(url, queryParameters);
                    var contentString = await responseMessage.Content.ReadAsStringAsync(); ;
                    NetworkManager.PrintDebug(responseMessage);

                    if (responseMessage.IsSuccessStatusCode)
                    {
                        return new RequestResult<List<ESignatureModel>>(await responseMessage.Content.ReadFromJsonAsync<List<ESignatureModel>>());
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
            catch (Exception ex)
            {

                return null;
            }
        }

        public async Task<RequestResult<ESignatureModel>> GetSignatureDetails(string serialNumber)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    NetworkManager networkManager = new NetworkManager();

                    // serialNumber is appended as a path segment without escaping, so it has to
                    // form a valid URL already. A string that makes new Uri throw inside
                    // GetRequest ends in the catch and returns null.
                    var url = NetworkConstants.BasePath + "/v1/profile/electronic-signatures/" + serialNumber;


                    var responseMessage = await networkManager.GetRequest(url, null);
                    var contentString = await responseMessage.Content.ReadAsStringAsync();
                    NetworkManager.PrintDebug(responseMessage);

                    if (responseMessage.IsSuccessStatusCode)
                    {
                        return new RequestResult<ESignatureModel>(await responseMessage.Content.ReadFromJsonAsync<ESignatureModel>());
                    }
                    else
                    {
                        return new RequestResult<ESignatureModel>(NetworkManager.DeserializeError(responseMessage));
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {

                return null;
            }
        }
    }
}
