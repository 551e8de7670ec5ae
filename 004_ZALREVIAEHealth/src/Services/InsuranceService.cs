using System.Net.Http.Json;
using ZALREVIA.EHealth.Models;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Utility;

namespace ZALREVIA.EHealth.Services;

/// <summary>
/// The signed-in user's health insurance status and family doctor.
/// </summary>
public class InsuranceService
{
    /// <summary>
    /// Null offline, on a failed status or on any exception.
    /// </summary>
    public async Task<RequestResult<InsuranceStatus>> GetInsuranceStatus()
    {
        try
        {
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                return null;
            }

            var manager = new NetworkManager();
            var response = await manager.GetRequest(NetworkConstants.BasePath + "/v1/ehealth/insurance-status");
            NetworkManager.PrintDebug(response);
            return response.IsSuccessStatusCode
                ? new RequestResult<InsuranceStatus>(await response.Content.ReadFromJsonAsync<InsuranceStatus>())
                : null;
        }
        catch (Exception ex)
        {
            Logg.Log("Insurance status request failed: " + ex.Message);
            return null;
        }
    }
}
