/*
 * Loads the profile contacts and defines RequestResult, the result type the services return.
 * GetMyContacts has three outcomes: null when there is no internet or an exception is thrown, a
 * result with data on a success status, and a result with error otherwise. Each call creates its
 * own NetworkManager, so the bearer header comes fresh from storage.
 */
using ZALREVIA.Shared.Models.API.Payments;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.Models.API.Profile;
using System.Net.Http.Json;

namespace ZALREVIA.Shared.Networking.Services
{
    /// <summary>
    /// Each constructor sets one field and leaves the other at its default. A value typed as object
    /// selects the error constructor, and a SuccessObject selects the data constructor.
    /// </summary>
    public class RequestResult<SuccessObject>
    {
        public SuccessObject data;
        public object error;

        public RequestResult(SuccessObject data)
        {
            this.data = data;
        }

        public RequestResult(object error)
        {
            this.error = error;
        }
    }

    public class ContactsAPIService
    {

        public async Task<RequestResult<List<MyContact>>> GetMyContacts()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    NetworkManager networkManager = new NetworkManager();

                    var url = NetworkConstants.BasePath + "/v1/profile/contacts";
                    Dictionary<string, string> queryParameters = new Dictionary<string, string>();

                    var responseMessage = await networkManager.GetRequest(url, queryParameters);
                    Logg.Log("Response contacts:" + responseMessage?.ToString());
                    NetworkManager.PrintDebug(responseMessage);

                    if (responseMessage.IsSuccessStatusCode)
                    {
                        return new RequestResult<List<MyContact>>(await responseMessage.Content.ReadFromJsonAsync<List<MyContact>>());
                    }
                    else
                    {
                        // DeserializeError is awaited, so error holds the JSON text.
                        return new RequestResult<List<MyContact>>(await NetworkManager.DeserializeError(responseMessage));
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
