/*
 * Fetches the FAQ list through NetworkManager's GET. It returns null when offline or on any
 * exception, the parsed list on a success status, and a result built with the error constructor
 * otherwise.
 */
using ZALREVIA.Shared.Models.API.Notifications;
using ZALREVIA.Shared.Models.API.Profile;
using Newtonsoft.Json;
using System.Net.Http.Json;

namespace ZALREVIA.Shared.Networking.Services
{
    public class FaqAPIService
    {
        public async Task<RequestResult<List<FaqModel>>> GetFaqsList()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    NetworkManager networkManager = new NetworkManager();

                    var url = NetworkConstants.BasePath + "/v1/profile/faq";
                    Dictionary<string, string> queryParameters = new Dictionary<string, string>();

                    var responseMessage = await networkManager.GetRequest(url, queryParameters);
                    var contentString = await responseMessage.Content.ReadAsStringAsync(); ;
                    NetworkManager.PrintDebug(responseMessage);

                    if (responseMessage.IsSuccessStatusCode)
                    {
                        // ReadFromJsonAsync uses the System.Text.Json web defaults, so property
                        // names match case-insensitively; Newtonsoft is not used for this parse.
                        return new RequestResult<List<FaqModel>>(await responseMessage.Content.ReadFromJsonAsync<List<FaqModel>>());
                    }
                    else
                    {
                        return new RequestResult<List<FaqModel>>(NetworkManager.DeserializeError(responseMessage));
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
