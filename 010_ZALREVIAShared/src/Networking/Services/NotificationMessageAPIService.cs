/*
 * Reads and manages the user's profile messages: paged listing, details, keyword search, marking
 * as read or unread, and deletion. Each call checks internet access, uses a new NetworkManager and
 * swallows exceptions. The list, details and search calls return a RequestResult or null, and the
 * mark and delete calls return a plain bool. Listing and search share the /v1/profile/messages
 * path and differ only in their query parameters.
 */
using System.Net;
using System.Net.Http.Json;
using ZALREVIA.Shared.Models.API.Notifications;
using ZALREVIA.Shared.Utility;

namespace ZALREVIA.Shared.Networking.Services;
public class NotificationMessageAPIService
{
    public async Task<RequestResult<List<ProfileMessage>>> GetMessages(int pageNumber, int pageSize)
    {
        try
        {
            if(Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var manager = new NetworkManager();
                string url = NetworkConstants.BasePath + "/v1/profile/messages";
                // Paging values go out as decimal strings: pageNumber 2 and pageSize 20 become "2"
                // and "20".
                Dictionary<string,string> dictToPass = new()
                {
                    { "PageNumber", pageNumber.ToString() },
                    { "PageSize", pageSize.ToString() }
                };

                var responseMessage = await manager.GetRequest(url, dictToPass, true, true, true, true);

                var result = await responseMessage.Content.ReadAsStringAsync();
                // Logs the raw response body.
                Logg.Log("TestTETS: " + result);
                NetworkManager.PrintDebug(responseMessage);

                // Stricter than the other methods: only 200 with a non-empty body counts, so a 204
                // or an empty 200 falls through to null.
                if (responseMessage.StatusCode == HttpStatusCode.OK && !string.IsNullOrEmpty(result))
                {
                    return new(await responseMessage.Content.ReadFromJsonAsync<List<ProfileMessage>>());
                }
                // The error is deserialized but discarded and null is returned, so a caller cannot
                // tell an error response from being offline or an exception.
                NetworkManager.DeserializeError(responseMessage);
                return null;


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

    public async Task<RequestResult<ProfileMessageDetails>> GetMessageDetails(string messageId)
    {
        try
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var manager = new NetworkManager();
                string url = NetworkConstants.BasePath + "/v1/profile/messages/" + messageId;

                // No query parameters, and messageId is the last path segment.
                var responseMessage = await manager.GetRequest(url, null, true, true, true, true);
                NetworkManager.PrintDebug(responseMessage);

                if (responseMessage.IsSuccessStatusCode)
                {
                    return new(await responseMessage.Content.ReadFromJsonAsync<ProfileMessageDetails>());
                }
                // Non-success returns null without reading the error, unlike SearchMessage, which
                // returns the error form.
                return null;
            }
            else
            {
                return null;
            }
        }
        catch (Exception e)
        {
            return null;
        }
    }

    /// <summary>
    /// Searches by sending text as SearchBy on the list endpoint. A non-2xx reply returns the error
    /// form of RequestResult.
    /// </summary>
    public async Task<RequestResult<List<ProfileMessage>>> SearchMessage(string text, string? orderField, int pageNumber, int pageSize)
    {
        try
        {
            if(Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var manager = new NetworkManager();
                string url = NetworkConstants.BasePath + "/v1/profile/messages";
                Dictionary<string,string> dictToPass = new()
                {
                    { "SearchBy", text }
                };
                    
                var responseMessage = await manager.GetRequest(url, dictToPass, true, true,  true, true);

                var result = await responseMessage.Content.ReadAsStringAsync();
    
                NetworkManager.PrintDebug(responseMessage);

                if (responseMessage.IsSuccessStatusCode)
                {
                    return new(await responseMessage.Content.ReadFromJsonAsync<List<ProfileMessage>>());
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

    /// <summary>
    /// Marks a message as read (or, with read false, unread) through a POST with no body. True
    /// only on a success status.
    /// </summary>
    public async Task<bool> UpdateReadedMessage(string messageId, bool read = true)
    {
        try
        {
            if(Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var manager = new NetworkManager();
                // For messageId "42", read true gives ".../v1/profile/messages/read/42" and false
                // gives ".../unread/42".
                string url = NetworkConstants.BasePath + "/v1/profile/messages/" + (read ? "read/" : "unread/") + messageId;

                var responseMessage = await manager.PostRequest(url, null , true, true, true);

                var result = await responseMessage.Content.ReadAsStringAsync();
    
                NetworkManager.PrintDebug(responseMessage);

                if (responseMessage.IsSuccessStatusCode)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }
        catch (Exception )
        {
            return false;
        }
    }

    /// <summary>
    /// Deletes a message with a bodiless POST to its own path and returns true only for a 2xx
    /// status.
    /// </summary>
    public async Task<bool> DeleteMessage(string id)
    {
        try
        {
            if(Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var manager = new NetworkManager();
                string url = NetworkConstants.BasePath + "/v1/profile/messages/" + id;

                // Uses POST, not DELETE, on the same path that GetMessageDetails reads with GET.
                var responseMessage = await manager.PostRequest(url, null , true, true, true);

                var result = await responseMessage.Content.ReadAsStringAsync();
    
                NetworkManager.PrintDebug(responseMessage);

                if (responseMessage.IsSuccessStatusCode)
                {
                    return true;
                }
                return false;
            }
            else
            {
                // Offline and exceptions both give false, the same as a failed status.
                return false;
            }
        }
        catch (Exception )
        {
            return false;
        }
    }
}
