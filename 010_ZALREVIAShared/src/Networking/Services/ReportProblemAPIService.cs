/*
 * Sends a problem report to the profile API as a nested body built from dictionaries. The body
 * holds the problem type and subject, a reply email, the attached files, the signed-in email from
 * secure storage, and device and app info. The result is a RequestResult of true on a 2xx status,
 * and false when offline, on any other status or on any exception.
 */
using System.Net.Http.Json;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.Shared.Utility;
using Newtonsoft.Json;

namespace ZALREVIA.Shared.Networking.Services;
public class ReportProblemAPIService
{
    public async Task<RequestResult<bool>> SendProblem(ReportProblemSendModel model)
    {
        try
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var manager = new NetworkManager();
                var url = NetworkConstants.BasePath + "/v1/profile/report";
                
                // Each attachment becomes an object with fileName and base64Content.
                // AttachmentFiles must not be null, or the loop throws and the catch returns
                // false.
                List<object> files = new();
                foreach (var file in model.AttachmentFiles)
                {
                    var fileDict = new Dictionary<string, object>()
                    {
                        { "fileName" , file.FileName},
                        { "base64Content", file.Base64Content}
                    };
                        
                    files.Add(fileDict);
                }
                
                
                var deviceInfo = new Dictionary<string, object>
                {
                    {"platform",  model.Platform},
                    {"versionOC", model.VersionOC},
                    {"deviceModel", model.DeviceModel},
                    {"deviceName", model.DeviceName},
                    {"deviceManufacturer", model.DeviceManufactured},
                };

                var appInfo = new Dictionary<string, object>
                {
                    {"appVersion", model.AppVersion},
                    {"buildNumber", model.BuildNumber}
                };

                // Reads the "email" entry from SecureStorage, and a missing value is sent as
                // "Unknown".
                var userEmail = await SecureStorage.GetAsync("email");
                
                // A null ResponseEmail is sent as "-". The device and app info are nested as their
                // own objects.
                var dictionaryToPass = new Dictionary<string, object>()
                {
                    { "typeOfProblem", model.TypeOfProblem },
                    { "subject", model.Subject },
                    { "responseEmail",  model.ResponseEmail ?? "-"},
                    { "attachmentFiles",  files},
                    { "email",  userEmail ?? "Unknown"},
                    { "device", deviceInfo },
                    { "app", appInfo }

                };
                
                // Logs the whole body, Base64 file contents included, as indented JSON via
                // Newtonsoft.
                Logg.Log("BODY: " + JsonConvert.SerializeObject(dictionaryToPass, Formatting.Indented));

                var responseMessage = await manager.PostRequest(url, dictionaryToPass, true, true, true);
 
                NetworkManager.PrintDebug(responseMessage);

                if (responseMessage.IsSuccessStatusCode)
                {
                    
                     
                    return new(true);
                }

                // Error bodies are not read, so any non-2xx status is simply false.
                return new(false);
            }
            else
            {
                return new(false);
            }

        }
        catch (Exception)
        {
            return new(false);
        }
    }
}
