/*
 * Wraps two authenticated endpoints: one lists the user's requests, and the other downloads a
 * request's PDF into app data and returns it as a ShareFile. Both methods follow the same pattern.
 * Each checks connectivity, creates a fresh NetworkManager per call, requires auth, and returns
 * null when offline, on a non-success status or on any exception. Callers can hand the returned
 * ShareFile straight to a share action.
 */
using System;
using System.Net.Http.Json;
using System.Runtime;
using ZALREVIA.PublicServices.ServicesAPI.Models;
using ZALREVIA.Shared;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Serialization;
using ZALREVIA.Shared.Services;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;

namespace ZALREVIA.PublicServices.ServicesAPI
{
    public class FODServiceAPI
    {
        public async Task<RequestResult<List<MyRequestModel>>> GetMyRequests()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    // network request with status code check, must be success
                    var manager = new NetworkManager();
                    // The endpoint takes no parameters, but a non-null empty dictionary is still
                    // passed; DownloadDocument passes null instead.
                    var attributes = new Dictionary<string, string>()
                    {
                    };
                    var response = await manager.GetRequest(NetworkConstants.BasePath + "/v1/fod/GetRequestFullLists", attributes, requiredAuth: true, repeatRequest: true, tryAfterAuth: true, showAuthPopup: true);
                    NetworkManager.PrintDebug(response);
                    if(response.IsSuccessStatusCode)
                    {
                        // If the body is JSON null, data is null but is still wrapped in a
                        // RequestResult.
                        var data = await response.Content.ReadFromJsonAsync<List<MyRequestModel>>();
                        return new RequestResult<List<MyRequestModel>>(data);
                    }
                    else
                    {
                        NetworkManager.DeserializeError(response);
                    }

                }

                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<RequestResult<ShareFile>> DownloadDocument(string serviceId, string requestId)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var manager = new NetworkManager();
                    // Both identifiers are concatenated into the query string as given, so they
                    // travel without URL encoding.
                    var response = await manager.GetRequest(NetworkConstants.BasePath + "/v1/fod/DownloadPDF?ServiceId=" + serviceId + "&RequestId=" + requestId, null, requiredAuth: true, repeatRequest: true, tryAfterAuth: true, showAuthPopup: true);
                    NetworkManager.PrintDebug(response);
                    if(response.IsSuccessStatusCode)
                    {
                        using var stream = await response.Content.ReadAsStreamAsync();
                        // The timestamp has one-second resolution. For example, two downloads for
                        // service "ABC" within the same second both map to ABC-yyyyMMddHHmmss.pdf,
                        // and File.Create overwrites the first.
                        string oFileName = $"{serviceId}-{DateTime.Now.ToString("yyyyMMddHHmmss")}.pdf";
                        // AppDataDirectory is the app's private data folder, so each download
                        // leaves a file there that this code never deletes.
                        string local = FileSystem.Current.AppDataDirectory;
                        string sFilePathOut = System.IO.Path.Combine(local, oFileName);
                        await using var file = System.IO.File.Create(sFilePathOut);
                        await stream.CopyToAsync(file);
                        // Closing explicitly flushes the file before its path is wrapped in
                        // ShareFile; the using declarations dispose both objects again at scope
                        // end.
                        file.Close();
                        stream.Close();
                        return new RequestResult<ShareFile>(new ShareFile(sFilePathOut));
                    }
                }

                // Unlike GetMyRequests, a non-success response here skips DeserializeError and
                // falls through to null.
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
