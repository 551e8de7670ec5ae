/*
 * Lists, fetches, deletes and updates the user's saved payment templates through the payments API.
 * Each call checks for Internet access, creates a NetworkManager with the session token and sends
 * one request. The reads and the update return RequestResult values, with null for no connectivity
 * or an exception, while DeleteTemplate folds every outcome into a bool. UpdateTemplate rebuilds
 * the template as a dictionary, sending its stored fields together with the edited properties.
 */
namespace ZALREVIA.Payments.Network
{
    using System.Net.Http.Json;
    using ZALREVIA.Payments.Models.Forms;
    using ZALREVIA.Payments.Models.Services;
    using ZALREVIA.Payments.Models.Templates;
    using ZALREVIA.Shared.Networking;
    using ZALREVIA.Shared.Utility;

    public class PaymentsTemplatesService
    {
        /// <summary>
        /// Fetches all templates with a GET and no query parameters.
        /// </summary>
        public async Task<RequestResult<List<PaymentTemplate>>> GetTemplateList()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }

                // Set up parameters and call server
                NetworkManager networkManager = new NetworkManager();
                networkManager.SetSessionToken();
                string url = NetworkConstants.BasePath + "/v1/payments/templates";
                HttpResponseMessage response = await networkManager.GetRequest(url, null, true, true, true, true);
                NetworkManager.PrintDebug(response);
                // The body is parsed before the status is checked, so if it parses as a template
                // list that result is returned whatever the status code. Only when this read
                // throws is the message logged and the status checked: a success status reads the
                // content again, and any other status reads it as an error.
                try
                {
                    return new RequestResult<List<PaymentTemplate>>(
                        await response.Content.ReadFromJsonAsync<List<PaymentTemplate>>());
                }
                catch (Exception ex)
                {
                    // Log the exception
                    Logg.Log("Deserialization error: " + ex.Message);
                }

                if (response.IsSuccessStatusCode)
                {
                    return new RequestResult<List<PaymentTemplate>>(
                        await response.Content.ReadFromJsonAsync<List<PaymentTemplate>>());
                }
                else
                {
                    return new RequestResult<List<PaymentTemplate>>(
                        error: NetworkManager.DeserializeError(response));
                }
            }
            catch (Exception ex)
            {
                Logg.Log(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Deletes by posting with no body to the template's own path, the same path
        /// GetTemplateById reads with GET. false stands for no connectivity, a non-success status
        /// and an exception alike, so the caller cannot tell them apart.
        /// </summary>
        public async Task<bool> DeleteTemplate(string id)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return false;
                }

                // Set up parameters and call server
                NetworkManager networkManager = new NetworkManager();
                networkManager.SetSessionToken();
                string url = NetworkConstants.BasePath + "/v1/payments/templates/" + id;
                HttpResponseMessage response = await networkManager.PostRequest(url, null, true, true, true);
                NetworkManager.PrintDebug(response);
                if (response.IsSuccessStatusCode)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads one template by id. The id is appended to the path without escaping, so it must
        /// already be valid in a URL.
        /// </summary>
        public async Task<RequestResult<PaymentTemplate>> GetTemplateById(string id)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }

                // Set up parameters and call server
                NetworkManager networkManager = new NetworkManager();
                networkManager.SetSessionToken();
                string url = NetworkConstants.BasePath + "/v1/payments/templates/" + id;
                HttpResponseMessage response = await networkManager.GetRequest(url, null, true, true, true, true);
                NetworkManager.PrintDebug(response);
                if (response.IsSuccessStatusCode)
                {
                    return new RequestResult<PaymentTemplate>(
                        await response.Content.ReadFromJsonAsync<PaymentTemplate>());
                }
                else
                {
                    return new RequestResult<PaymentTemplate>(
                        error: NetworkManager.DeserializeError(response));
                }
            }
            catch (Exception ex)
            {
                Logg.Log(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Sends the edited properties and custom selections, together with the template's stored
        /// fields, to the update path for template.Id. A null properties list or a null
        /// template.ServiceOrders throws in its foreach and ends in the catch with a null result.
        /// </summary>
        public async Task<RequestResult<PaymentTemplate>> UpdateTemplate(List<Prop> properties, PaymentTemplate template, List<CustomSelectedItem> customizedItems)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }
                
                // Set up parameters and call server
                NetworkManager networkManager = new NetworkManager();
                networkManager.SetSessionToken();
                string url = NetworkConstants.BasePath + "/v1/payments/update-templates/" + template.Id;

                var propertiesObject = new List<object>();
                foreach (Prop item in properties)
                {
                    // Props with no Id or PropId are sent with "0": a newly added prop with both
                    // null goes out as id "0", propId "0". Each prop also carries the template's
                    // Id as paymentTemplateId.
                    var body = new Dictionary<string, object>
                    {
                        { "displayName", item.DisplayName },
                        { "displayOrder", item.DisplayOrder },
                        { "displayOrderSpecified", item.DisplayOrderSpecified },
                        { "id", item.Id ?? "0" },
                        { "propId", item.PropId ?? "0" },
                        { "paymentTemplateId", template.Id },
                        { "isVisible", item.IsVisible },
                        { "isVisibleSpecified", item.IsVisibleSpecified },
                        { "modifiable", item.Modifiable },
                        { "modifiableSpecified", item.ModifiableSpecified },
                        { "name", item.Name },
                        { "required", item.Required },
                        { "requiredSpecified", item.RequiredSpecified },
                        { "type", item.Type },
                        { "value", item.Value },
                    };

                    propertiesObject.Add(body);
                }

                var servicesObject = new List<object>();
                foreach (ServiceOrder item in template.ServiceOrders)
                {
                    // Service orders keep their own id here, unlike the orders built from
                    // beneficiaries in PaymentProcessService, which carry no id.
                    var body = new Dictionary<string, object>
                    {
                        { "serviceId", item.ServiceId },
                        { "serviceName", item.ServiceName },
                        { "id", item.Id },
                        { "amount", item.Amount },
                    };

                    servicesObject.Add(body);
                }

                // customSelectedItems is serialized to a JSON string with System.Text.Json, so in
                // the request it appears as a quoted string rather than a nested array. A null
                // list becomes the string "null".
                var templateObject = new Dictionary<string, object>
                {
                    { "id", template.Id },
                    { "createdAt", template.CreatedAt },
                    { "clientIPAddress", template.ClientIPAddress },
                    { "invoiceProperties", propertiesObject },
                    { "invoiceId", template.InvoiceId },
                    { "orderKey", template.OrderKey },
                    { "serviceId", template.ServiceId },
                    { "serviceIcon", template.ServiceIcon },
                    { "serviceName", template.ServiceName },
                    { "templateName", template.TemplateName },
                    { "idnp", template.Idnp },
                    { "serviceProviderName", template.ServiceProviderName },
                    { "amount", template.Amount },
                    { "transactionId", template.TransactionId },
                    { "serviceOrders", servicesObject },
                    { "customSelectedItems", System.Text.Json.JsonSerializer.Serialize(customizedItems) },
                };

                HttpResponseMessage response = await networkManager.PostRequest(url, templateObject, true, true, true);
                NetworkManager.PrintDebug(response);
                if (response.IsSuccessStatusCode)
                {
                    return new RequestResult<PaymentTemplate>(
                        await response.Content.ReadFromJsonAsync<PaymentTemplate>());
                }
                else
                {
                    return new RequestResult<PaymentTemplate>(
                        error: NetworkManager.DeserializeError(response));
                }
            }
            catch (Exception ex)
            {
                Logg.Log(ex.StackTrace);
                return null;
            }
        }
    }
}
