/*
 * Gathers fiscal-situation data and drives the debt-payment calls. GetConsolidateList requests one
 * consolidated result for up to three years and fans the per-year JSON out into
 * FiscalSituationModel's firstYear, secondYear and thirdYear. GetDebts fetches the debt invoice.
 * GetPreprocessDebtInvoice and PostDebtPaymentEndpoint POST to the server with the personal code
 * read from SecureStorage under "nameIdentifier", together with an mPay order key. Every method
 * checks connectivity first and parses with Newtonsoft.Json, and each signals failure with null or
 * false instead of throwing.
 */
using ZALREVIA.MyData.Models.Api;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Utility;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Web;

namespace ZALREVIA.MyData.Src.ApiServices
{
    public class FiscalSituationService
    {

        /// <summary>
        /// The order of years decides which model slot each year fills, so callers should pass them
        /// in the display order they want.
        /// </summary>
        public async Task<RequestResult<FiscalSituationModel>> GetConsolidateList(
            List<string> years, bool forceUpdate = false, bool tryAfterAuth = true, bool showAuth = true)
        {
            try
            {



                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var manager = new NetworkManager();
                    var userData = await SecureStorage.GetAsync("nameIdentifier");

                    string YearsString = "";

                    // Builds repeated Years parameters. For ["2021","2022","2023"] the result is
                    // "Years=2021&Years=2022&Years=2023", because the item at index 0 gets no
                    // leading "&".
                    foreach (var item in years)
                    {
                        if (years.IndexOf(item) == 0)
                            YearsString += "Years=" + item;
                        else YearsString += "&Years=" + item;
                    }

                    // forceUpdate is appended after the years as "&forceUpdate=True" or
                    // "&forceUpdate=False". An empty years list therefore produces
                    // "?&forceUpdate=...".
                    var url = NetworkConstants.BasePath + "/v2/fiscal-situation/consolidated-fiscal-situation?"
                        + YearsString
                        + "&forceUpdate=" + forceUpdate.ToString()
                        ;

                    var response = await manager.GetRequest(
                        url: url,
                        requiredAuth: true,
                        repeatRequest: true,
                        tryAfterAuth: tryAfterAuth,
                        showAuthPopup: showAuth

                        );
                    var responseBody = await response.Content.ReadAsStringAsync();
                    Logg.Log("Response from: " + url + " -> " + responseBody);

                    if (response.IsSuccessStatusCode)
                    {
                        FiscalSituationModel item = new FiscalSituationModel();

                        // Data is read as a dictionary keyed by year string, so each year's
                        // payload can be parsed on its own into YearsModel.
                        var jsondata = JsonConvert.DeserializeObject<DataResult<Dictionary<string, object>>>(responseBody);

                        for (int i = 0; i < years.Count; i++)
                        {
                            var year = years[i];
                            // Data[year] throws KeyNotFoundException when the server omits a
                            // requested year, and the catch below turns that into null. ToString
                            // on the object gives back the year's JSON text.
                            Logg.Log("Year:" + year + " \n data from api:" + jsondata.Data[year].ToString());
                            var vYear = JsonConvert.DeserializeObject<YearsModel>(jsondata.Data[year].ToString());

                            // Index 0 fills firstYear and index 1 fills secondYear. Index 2 and
                            // any later index all write thirdYear, so with four years the fourth
                            // one overwrites the third.
                            if (i == 0)
                                item.firstYear = vYear;
                            else if (i == 1)
                                item.secondYear = vYear;
                            else item.thirdYear = vYear;
                        }

                        // UpdatedAt is taken from the outer DataResult, so the model carries a
                        // single timestamp for all years.
                        item.UpdatedAt = jsondata.UpdatedAt;

                        return new RequestResult<FiscalSituationModel>(item);
                    }
                    else
                        return null;

                }
                else
                    return null;

            }
            catch (Exception ex)
            {

                // Exceptions from the request, from a missing year key or from JSON parsing all
                // end as null.
                return null;
            }

        }
        /// <summary>
        /// Fetches the debt invoice with no request parameters and auth retry and popup always
        /// enabled. When the device is offline, the if block is skipped and the method falls
        /// through to the final return null.
        /// </summary>
        public async Task<RequestResult<DebtsInvoiceResponse>> GetDebts()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var manager = new NetworkManager();

                    var url = NetworkConstants.BasePath + "/v1/fiscal-situation/get-debt-invoice";
                    var response = await manager.GetRequest(
                        url,
                        null,
                        requiredAuth: true,
                        repeatRequest: true,
                        tryAfterAuth: true,
                        showAuthPopup: true);


                    // The body is logged together with the URL before the status check, so error
                    // responses are recorded.
                    var responseBody = await response.Content.ReadAsStringAsync();
                    Logg.Log("Response from: " + url + " -> " + responseBody);
                    if (!response.IsSuccessStatusCode)
                    {
                        return null;
                    }
                    else
                        return new RequestResult<DebtsInvoiceResponse>(
                            JsonConvert.DeserializeObject<DebtsInvoiceResponse>(responseBody));
                }
            }
            catch (Exception ex)
            { return null; }
            // Reached only when there is no internet access.
            return null;

        }
        /// <summary>
        /// Records a completed payment on the server; returns false when it was not recorded.
        /// </summary>
        public async Task<bool> PostDebtPaymentEndpoint(string mPayOrderKey, int ecoCode)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    // The payload's PersonalCode comes from the "nameIdentifier" entry in
                    // SecureStorage, and EcoCode is sent as a string, so 42 becomes "42".
                    var manager = new NetworkManager();
                    var userData = await SecureStorage.GetAsync("nameIdentifier");
                    var res = new { PersonalCode = userData, MPayOrderKey = mPayOrderKey, EcoCode = ecoCode.ToString() };

                    var url = NetworkConstants.BasePath + "/v1/fiscal-situation/add-debt-payment";
                    // Unlike the GET calls, no requiredAuth or showAuthPopup argument is passed
                    // here, so NetworkManager's defaults for PostRequest apply.
                    var response = await manager.PostRequest(
                       url,
                       res,
                       repeatRequest: true,
                       tryAfterAuth: true);

                    var responseBody = await response.Content.ReadAsStringAsync();
                    Logg.Log("Response from: " + url + " -> " + responseBody);

                    if (!response.IsSuccessStatusCode)
                    {
                        Logg.Log("Failed to post debt payment: " + response.ReasonPhrase);
                    }
                    // True means only a success status code; the response body is logged but not
                    // parsed.
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception ex)
            {
                Logg.Log("Exception in PostDebtPaymentEndpoint: " + ex.Message);
            }
            // Returned both when the device is offline and after an exception, so false does not
            // tell whether the server was ever contacted.
            return false;
        }
        /// <summary>
        /// Sends the personal code, the order key and the bank accounts as a string array, and
        /// returns the server's preprocessing result, or null on any failure.
        /// </summary>
        public async Task<PreprocessDebtInvoiceForPaymentResult> GetPreprocessDebtInvoice(List<string> bankAccounts, string mPayOrderKey)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var manager = new NetworkManager();
                    var userData = await SecureStorage.GetAsync("nameIdentifier");
                    var res = new { PersonalCode = userData, MPayOrderKey = mPayOrderKey,
                        BankAccounts = bankAccounts.Select(bankAccounts => bankAccounts.ToString()).ToArray() };

                    var url = NetworkConstants.BasePath + "/v1/fiscal-situation/get-preprocess-debt-invoice";
                    var response = await manager.PostRequest(
                       url,
                       res,
                       repeatRequest: true,
                       tryAfterAuth: true);


                    var responseBody = await response.Content.ReadAsStringAsync();
                    Logg.Log("Response from: " + url + " -> " + responseBody);

                    // The body is parsed before the status is checked. A non-JSON error body
                    // therefore throws and is caught below, while a JSON error body is parsed and
                    // then discarded by the status check.
                    var resp = JsonConvert.DeserializeObject<PreprocessDebtInvoiceForPaymentResult>(responseBody);
                    return response.IsSuccessStatusCode ? resp : null;

                }
            }
            catch (Exception ex)
            {
                Logg.Log("Exception in GetPreprocessDebtInvoice: " + ex.Message);
            }
            // Reached when offline or after an exception.
            return null;
        }
    }
}
