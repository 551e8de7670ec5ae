/*
 * Fetches the user's access history, either as a list filtered by date or as one entry by id. Each
 * method checks for internet access, sends a GET through a new NetworkManager, and wraps either
 * the parsed JSON or the deserialized error in a RequestResult. Having no connection and hitting
 * any exception both return null instead of a result, so callers must null-check before reading
 * it.
 */
using System.Net;
using System.Net.Http.Json;
using ZALREVIA.Shared.Models.API.Notifications;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.Shared.Utility;

namespace ZALREVIA.Shared.Networking.Services
{
    public class HistoryAccesDataAPIService
    {
        public async Task<RequestResult<List<HistoryAccessDataModel>>> GetHistoryList(DateTime? From, DateTime? To, bool forceUpdate = false)
        {
            try
            {
                if(Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var manager = new NetworkManager();
                    string url = NetworkConstants.BasePath + "/v1/profile/history-access";
                    // forceUpdate is always sent, as "True" or "False" from bool.ToString().
                    Dictionary<string, string> dictToPass = new Dictionary<string, string>
                    {
                        { "forceUpdate", forceUpdate.ToString() }
                    };

                    // Dates widen to whole days. The time part of From and To is dropped, and From
                    // gets " 00:00:01" while To gets " 23:59:59" after the yyyy-MM-dd date. A null
                    // bound is simply not sent.
                    if (From != null)
                        dictToPass.Add("From", From?.ToString("yyyy-MM-dd") + " 00:00:01");
                    if (To != null)
                        dictToPass.Add("To", To?.ToString("yyyy-MM-dd") + " 23:59:59");
                        
                    var responseMessage = await manager.GetRequest(url, dictToPass, true, true,  true, true);

                    var result = await responseMessage.Content.ReadAsStringAsync();
    
                    NetworkManager.PrintDebug(responseMessage);

                    // Any 2xx status counts as success. Any other status goes through
                    // DeserializeError into the error form of RequestResult.
                    if (responseMessage.IsSuccessStatusCode)
                    {
                        return new(await responseMessage.Content.ReadFromJsonAsync<List<HistoryAccessDataModel>>());
                    }

                    return new(NetworkManager.DeserializeError(responseMessage));
                }
                else
                {
                    return null;
                }
                
            }
            catch (Exception )
            {
               return null;
            }
        }

        public async Task<RequestResult<HistoryAccessDataModel>> GetHistoryAccessDetails(string historyId)
        {
            try
            {
                if(Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var manager = new NetworkManager();
                    // historyId is appended as the last path segment.
                    string url = NetworkConstants.BasePath + "/v1/profile/history-access/" + historyId;
         
                    // No query parameters for a single entry, so null is passed in place of the
                    // dictionary.
                    var responseMessage = await manager.GetRequest(url, null, true, true,  true, true);

                    var result = await responseMessage.Content.ReadAsStringAsync();
    
                    NetworkManager.PrintDebug(responseMessage);

                    if (responseMessage.IsSuccessStatusCode)
                    {
                        return new(await responseMessage.Content.ReadFromJsonAsync<HistoryAccessDataModel>());
                    }
                    return new(NetworkManager.DeserializeError(responseMessage));
                }
                else
                {
                    // Offline gives null, the same as an exception, not an error result.
                    return null;
                }
            }
            catch (Exception e)
            {
               return null;
            }
        }
    }

}
