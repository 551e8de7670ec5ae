/*
 * Fetches the data behind a service payment form and submits the invoice built from it. Each
 * method first requires internet access, uses a new NetworkManager against a route under
 * NetworkConstants.BasePath, and wraps the decoded body in a RequestResult. GetBeneficiaries,
 * GetProps and GetPropCustomizedObject return null whether the device is offline, the status is a
 * failure or an exception occurs. The other methods put the deserialized error in the
 * RequestResult when the status is a failure. PostInvoice turns the props and beneficiary amounts
 * passed to it into one request body, and it is the only method here that sets the session token.
 */
using ZALREVIA.Payments.Models;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Utility;
using Newtonsoft.Json;
using System.Net.Http.Json;
using Newtonsoft.Json.Converters;
using Formatting = Newtonsoft.Json.Formatting;
using ZALREVIA.Shared.Networking.Models.Common;

namespace ZALREVIA.Payments.Network
{
    /// <summary>
    /// Has no fields, so its methods share no state between calls.
    /// </summary>
    public class FormsService
    {
        /// <summary>
        /// Lists the beneficiaries for the service id sent as the ServiceID parameter. id may be
        /// null but is forced with !, so a null id goes into the parameter dictionary as null.
        /// </summary>
        public async Task<RequestResult<List<Beneficiary>>?> GetBeneficiaries(string? id)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var network = new NetworkManager();
                    var route = NetworkConstants.BasePath + "/v1/services/beneficiaries";
                    var parameters = new Dictionary<string, string>
                {
                    { "ServiceID", id! },
                };
                    var response = await network.GetRequest(route, parameters, true, true, true, true);
                    NetworkManager.PrintDebug(response);
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadFromJsonAsync<List<Beneficiary>>();
                        return new RequestResult<List<Beneficiary>>(result);
                    }
                    // A failed status is not decoded into an error here; it gives null, just as
                    // being offline does.
                    return null;
                }
                return null;
            }
            catch (Exception ex)
            {
                Logg.Log(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Fetches a service's properties as Prop entries, the same type that PostInvoice takes as
        /// props. It follows the same null rules as GetBeneficiaries.
        /// </summary>
        public async Task<RequestResult<List<Prop>>?> GetProps(string id)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var network = new NetworkManager();
                    var route = NetworkConstants.BasePath + "/v1/services/props";
                    var parameters = new Dictionary<string, string>
                    {
                        { "ServiceID", id },
                    };
                    var response = await network.GetRequest(route, parameters, true, true, true, true);
                    var contentJson = await response.Content.ReadAsStringAsync();
                    NetworkManager.PrintDebug(response);
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadFromJsonAsync<List<Prop>>();
                        return new RequestResult<List<Prop>>(result);
                    }
                    return null;
                }
                return null;
            }
            catch (Exception ex)
            {
                Logg.Log(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Fetches customized invoice data for a service from /v1/invoices/customizeddata. A failed
        /// status, being offline or an exception all give null.
        /// </summary>
        public async Task<RequestResult<List<CustomizedProp>>?> GetPropCustomizedObject(string id)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var network = new NetworkManager();
                    var route = NetworkConstants.BasePath + "/v1/invoices/customizeddata";
                    var parameters = new Dictionary<string, string>
                    {
                        { "ServiceID", id },
                    };
                    var response = await network.GetRequest(route, parameters, true, true, true, true);
                    var contentJson = await response.Content.ReadAsStringAsync();
                    NetworkManager.PrintDebug(response);
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadFromJsonAsync<List<CustomizedProp>>();
                        return new RequestResult<List<CustomizedProp>>(result);
                    }
                    return null;
                }
                return null;
            }
            catch (Exception ex)
            {
                Logg.Log(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Creates an invoice for service and returns the decoded GenerateOrderResponse, or the
        /// deserialized error on a failed status. Being offline or any exception gives null. Each
        /// Prop is copied into orderProperties one field at a time, so a field added to Prop is not
        /// sent unless it is also added to that dictionary.
        /// </summary>
        public async Task<RequestResult<GenerateOrderResponse>?> PostInvoice(List<Prop> props, string amount, ServiceModel service, List<BeneficiaryAmount> beneficiaries)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var network = new NetworkManager();
                    network.SetSessionToken();
                    var url = NetworkConstants.BasePath + "/v1/invoices";
                    var orderProperties = new List<object>();
                    foreach (var prop in props)
                    {
                        // The keys are camelCase forms of Prop's members, and each optional value
                        // is sent together with its matching Specified flag.
                        var orderProperty = new Dictionary<string, object>
                    {
                        { "displayName", prop.DisplayName },
                        { "displayOrder", prop.DisplayOrder },
                        { "displayOrderSpecified", prop.DisplayOrderSpecified },
                        { "id", prop.Id },
                        { "isVisible", prop.IsVisible },
                        { "isVisibleSpecified", prop.IsVisibleSpecified },
                        { "modifiable", prop.Modifiable },
                        { "modifiableSpecified", prop.ModifiableSpecified },
                        { "name", prop.Name },
                        { "required", prop.Required },
                        { "requiredSpecified", prop.RequiredSpecified },
                        { "type", prop.Type },
                        { "value", prop.Value }
                    };
                        orderProperties.Add(orderProperty);
                    }
                    // The per-beneficiary amounts go in the body as the invoice's service orders.
                    var beneficiariesPostModel = new List<object>();
                    // For beneficiaries with keys K1 and K2 and amounts 10 and 5, serviceOrders
                    // becomes [{serviceId: K1, amount: 10}, {serviceId: K2, amount: 5}].
                    foreach (var beneficiary in beneficiaries)
                    {
                        var b = new Dictionary<string, object>
                        {
                            { "serviceId", beneficiary.Beneficiary.Key },
                            { "amount" , beneficiary.Amount }
                        };
                        beneficiariesPostModel.Add(b);
                    }
                    // orderKey is the first beneficiary's key. When the list is empty it is null,
                    // and null goes into the body.
                    var orderKey = beneficiaries.FirstOrDefault()?.Beneficiary.Key;

                    // amount is the decimal that ParsersUtils.ParseStringDecimal makes from the
                    // text passed in. It is sent beside the separate per-beneficiary amounts in
                    // serviceOrders.
                    var body = new Dictionary<string, object>
                {
                    { "serviceID", service.ServiceID },
                    { "orderKey" , orderKey },
                    { "amount", ParsersUtils.ParseStringDecimal(amount) },
                    { "orderProperties", orderProperties },
                    { "serviceOrders", beneficiariesPostModel },
                };
                    // Logs the whole body as indented JSON with Newtonsoft before it is sent. This
                    // serialization is used only for the log and is separate from whatever
                    // PostRequest does with the body.
                    Logg.Log("INVOICE POST: " + JsonConvert.SerializeObject(body, Formatting.Indented));
                    var response = await network.PostRequest(url, body, true, true, true);
                    var contentJson = await response.Content.ReadAsStringAsync();
                    NetworkManager.PrintDebug(response);
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadFromJsonAsync<GenerateOrderResponse>();
                        return new RequestResult<GenerateOrderResponse>(result);
                    }
                    return new RequestResult<GenerateOrderResponse>(NetworkManager.DeserializeError(response));
                }
                return null;
            }
            catch (Exception ex)
            {
                Logg.Log(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Fetches the legal-person fee data with an empty parameter set. It returns the fees, or
        /// the deserialized error on a failed status, and null when offline or on an exception.
        /// </summary>
        public async Task<RequestResult<FeesResponse>> GetJuridicalInfoFees()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var network = new NetworkManager();
                    var route = NetworkConstants.BasePath + "/v1/legal-person-fees";
                    var parameters = new Dictionary<string, string>
                { };
                    var response = await network.GetRequest(route, parameters, true, true, true, true);
                    NetworkManager.PrintDebug(response);
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadFromJsonAsync<FeesResponse>();
                        return new RequestResult<FeesResponse>(result);
                    }
                    return new RequestResult<FeesResponse>(NetworkManager.DeserializeError(response));
                }
                return null;
            }
            catch (Exception ex)
            {
                Logg.Log(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Fetches one service's details, with serviceId put into the path as it is. It returns
        /// null early when offline. Otherwise it returns the details, or the deserialized error on
        /// a failed status, and null on an exception.
        /// </summary>
        public async Task<RequestResult<ServiceDetailsModel>?> GetServiceDetails(string serviceId)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                    return null;
                
                var network = new NetworkManager();
                var route = NetworkConstants.BasePath + $"/v1/services/{serviceId}";
                var response = await network.GetRequest(route, null, true, true, true, true);
                await NetworkManager.PrintDebug(response);
                
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadFromJsonAsync<ServiceDetailsModel>();
                    return new RequestResult<ServiceDetailsModel>(result);
                }

                return new RequestResult<ServiceDetailsModel>(NetworkManager.DeserializeError(response));
            }
            catch (Exception ex)
            {
                Logg.Log(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Requests MIA payment data for an invoice from /v1/ips-payments/mia, passing invoiceId as
        /// a parameter. It follows the same result rules as GetServiceDetails.
        /// </summary>
        public async Task<RequestResult<MiaPaymentResponse>?> GetMiaPaymentLink(string invoiceId)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                    return null;
                
                var network = new NetworkManager();
                var route = NetworkConstants.BasePath + "/v1/ips-payments/mia";
                var parameters = new Dictionary<string, string>()
                {
                    { "invoiceId", invoiceId }
                };
                var response = await network.GetRequest(route, parameters, true, true, true, true);
                await NetworkManager.PrintDebug(response);
                
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadFromJsonAsync<MiaPaymentResponse>();
                    return new RequestResult<MiaPaymentResponse>(result);
                }

                return new RequestResult<MiaPaymentResponse>(NetworkManager.DeserializeError(response));
            }
            catch (Exception ex)
            {
                Logg.Log(ex.StackTrace);
                return null;
            }
        }
    }
}
