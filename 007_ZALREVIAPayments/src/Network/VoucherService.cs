/*
 * Looks up a voucher's value. With internet access, it sets the session token, issues a GET for
 * that voucher, and wraps either the parsed VoucherValueModel or the error in RequestResult. It
 * returns null when offline or when anything throws.
 */
using ZALREVIA.Payments.Models;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Utilities;
using ZALREVIA.Shared.Utility;
using Newtonsoft.Json.Linq;
using System.Net.Http.Json;
using NetworkManager = ZALREVIA.Shared.Networking.NetworkManager;

namespace ZALREVIA.Payments.Network;

public class VoucherService
{
    public async Task<RequestResult<VoucherValueModel>> GetVoucherValue(string voucher)
    {
        try
        {
            NetworkAccess accessType = Connectivity.Current.NetworkAccess;
            if (accessType == NetworkAccess.Internet)
            {
                NetworkManager networkManager = new NetworkManager();
                networkManager.SetSessionToken();
                // The voucher is placed unescaped in the path: voucher "A1" requests BasePath +
                // "/v1/vouchers/A1/value".
                string url = NetworkConstants.BasePath + "/v1/vouchers/"+voucher+"/value";
                var result = await networkManager.GetRequest(url, null , true,true,true,true);
                // Reading the body here buffers it, so the typed read afterwards can still consume
                // it.
                await result.Content.ReadAsStringAsync();

                NetworkManager.PrintDebug(result);
                if (result.IsSuccessStatusCode)
                {
                    var body = await result.Content.ReadFromJsonAsync<VoucherValueModel>();
                    return new RequestResult<VoucherValueModel>(body);
                }
                return new RequestResult<VoucherValueModel>(NetworkManager.DeserializeError(result));
            }
            return null;

        }
        catch (Exception ex)
        {
            Logg.Log(ex.InnerException);
            return null;
        }
    }
}
