/*
 * Builds request bodies for paying an invoice by one-click card, by saved card or from the wallet,
 * and for reporting a transaction's status, then posts them to the payments API and wraps the
 * reply. Every call first checks for Internet access, creates a new NetworkManager, sends the
 * request, and turns a success status into a RequestResult holding the deserialized model and any
 * other status into one holding the deserialized error. The private helpers at the end flatten the
 * PaymentData lists into lists of dictionaries, so the wire field names are fixed here rather than
 * by the model classes. A null return means either no connectivity or a caught exception, so
 * callers must check for null before reading data or error.
 */
namespace ZALREVIA.Payments.Network
{
    using System.Net.Http.Json;
    using ZALREVIA.Shared.Networking.Models.Common;
    using ZALREVIA.Payments.Models.Forms;
    using ZALREVIA.Payments.Models.PaymentProcess;
    using ZALREVIA.Payments.Models.Templates;
    using ZALREVIA.Payments.Utils;
    using ZALREVIA.Shared.Networking;
    using ZALREVIA.Shared.Utility;

    public class PaymentProcessService
    {
        /// <summary>
        /// Language code sent in each body. It is read once, when the service is constructed, so an
        /// instance keeps the language that was current then even if the user switches later.
        /// </summary>
        public string language = TranslationUtils.GetCurrentLanguageCodeForMaibForm();

        /// <summary>
        /// Starts a one-click payment for clientId. The body repeats the service metadata alongside
        /// the invoice, and templateName and serviceName both come from the translated service
        /// name, so a template saved through SaveAsTemplate is named after its service.
        /// </summary>
        public async Task<RequestResult<Payment>> OneClickPayment(PaymentData payment, string clientId)
        {
            try
            {
                // No Internet returns null rather than an error result, so the caller gets no
                // error message in this case.
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }

                // Set up parameters and call server
                NetworkManager networkManager = new NetworkManager();
                // The manager is new for each call, so the session token is set on it here before
                // posting.
                networkManager.SetSessionToken();
                string url = NetworkConstants.BasePath + "/v1/payments/oneclick-payment";
                // Amount is converted from its string form by ParsersUtils. invoiceProperties and
                // serviceOrders come from the helpers below, which throw if Properties or
                // Beneficiaries is null; that exception ends in the catch and a null result.
                var body = new Dictionary<string, object>
                {
                    { "clientIPAddress", "203.0.113.10" },
                    { "language", language },
                    { "amount", ParsersUtils.ParseStringDecimal(payment.Amount) },
                    { "orderKey", payment.OrderKey },
                    { "saveAsTemplate", payment.SaveAsTemplate },
                    { "invoiceProperties", this.GetPropsAsObject(payment.Properties) },
                    { "invoiceId", payment.InvoiceId },
                    { "clientId", clientId },
                    { "serviceId", payment.Service.ServiceID },
                    { "serviceProviderName", TranslationUtils.GetTranslatedField(payment.Service.ServiceProviderName) },
                    { "serviceName", TranslationUtils.GetTranslatedField(payment.Service.Name) },
                    { "serviceIcon", payment.Service.Icon },
                    { "templateName", TranslationUtils.GetTranslatedField(payment.Service.Name) },
                    { "serviceOrders", this.GetServicesAsObject(payment.Beneficiaries) },
                    { "localityName", payment.LocalityName },
                    { "regionName", payment.RegionName },
                };

                // customSelectedItems is added only when present, so with no selections the key is
                // absent from the body rather than sent as an empty list.
                if (payment.CustomSelectedItems != null)
                {
                    body.Add("customSelectedItems", this.GetCustomizedSelectionsAsObject(payment.CustomSelectedItems));
                }

                HttpResponseMessage response = await networkManager.PostRequest(url, body, true, true, true);
                Logg.Log(response);
                NetworkManager.PrintDebug(response);
                // Any non-2xx status becomes an error result. A 2xx reply whose content does not
                // deserialize as Payment throws and ends in the catch.
                if (response.IsSuccessStatusCode)
                {
                    // ReadFromJsonAsync uses the System.Text.Json web defaults, so camelCase names
                    // in the reply match Payment's properties without case sensitivity.
                    return new RequestResult<Payment>(
                        await response.Content.ReadFromJsonAsync<Payment>());
                }
                else
                {
                    return new RequestResult<Payment>(
                        error: NetworkManager.DeserializeError(response));
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged before returning null, so the caller sees a
                // failure the same way as missing connectivity.
                Logg.Log(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Same flow as OneClickPayment, posted to the saved-card debit path. It sends no clientId
        /// and passes isMdCard through as IsMdCard.
        /// </summary>
        public async Task<RequestResult<Payment>> SaveCardPayment(PaymentData payment, bool isMdCard)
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
                string url = NetworkConstants.BasePath + "/v1/payments/savecard-debit";
                var body = new Dictionary<string, object>
                {
                    { "clientIPAddress", "203.0.113.10" },
                    { "language", language },
                    { "amount", ParsersUtils.ParseStringDecimal(payment.Amount) },
                    { "invoiceId", payment.InvoiceId },
                    { "orderKey", payment.OrderKey },
                    { "saveAsTemplate", payment.SaveAsTemplate },
                    { "invoiceProperties", this.GetPropsAsObject(payment.Properties) },
                    { "serviceOrders", this.GetServicesAsObject(payment.Beneficiaries) },
                    { "serviceId", payment.Service.ServiceID },
                    { "serviceProviderName", TranslationUtils.GetTranslatedField(payment.Service.ServiceProviderName) },
                    { "serviceName", TranslationUtils.GetTranslatedField(payment.Service.Name) },
                    { "serviceIcon", payment.Service.Icon },
                    { "templateName", TranslationUtils.GetTranslatedField(payment.Service.Name) },
                    { "localityName", payment.LocalityName },
                    { "regionName", payment.RegionName },
                    { "IsMdCard", isMdCard },
                };

                if (payment.CustomSelectedItems != null)
                {
                    body.Add("customSelectedItems", this.GetCustomizedSelectionsAsObject(payment.CustomSelectedItems));
                }

                HttpResponseMessage response = await networkManager.PostRequest(url, body, true, true, true);
                NetworkManager.PrintDebug(response);
                if (response.IsSuccessStatusCode)
                {
                    return new RequestResult<Payment>(
                        await response.Content.ReadFromJsonAsync<Payment>());
                }
                else
                {
                    return new RequestResult<Payment>(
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
        /// Wallet variant: the same body as SaveCardPayment without IsMdCard, posted to the wallet
        /// payments path, with the same null, error and data outcomes.
        /// </summary>
        public async Task<RequestResult<Payment>> WalletPayment(PaymentData payment)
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
                string url = NetworkConstants.BasePath + "/v1/wallet-payments";
                var body = new Dictionary<string, object>
                {
                    { "clientIPAddress", "203.0.113.10" },
                    { "language", language },
                    { "amount", ParsersUtils.ParseStringDecimal(payment.Amount) },
                    { "invoiceId", payment.InvoiceId },
                    { "orderKey", payment.OrderKey },
                    { "saveAsTemplate", payment.SaveAsTemplate },
                    { "invoiceProperties", this.GetPropsAsObject(payment.Properties) },
                    { "serviceOrders", this.GetServicesAsObject(payment.Beneficiaries) },
                    { "serviceId", payment.Service.ServiceID },
                    { "serviceProviderName", TranslationUtils.GetTranslatedField(payment.Service.ServiceProviderName) },
                    { "serviceName", TranslationUtils.GetTranslatedField(payment.Service.Name) },
                    { "serviceIcon", payment.Service.Icon },
                    { "templateName", TranslationUtils.GetTranslatedField(payment.Service.Name) },
                    { "localityName", payment.LocalityName },
                    { "regionName", payment.RegionName },
                };

                if (payment.CustomSelectedItems != null)
                {
                    body.Add("customSelectedItems", this.GetCustomizedSelectionsAsObject(payment.CustomSelectedItems));
                }

                HttpResponseMessage response = await networkManager.PostRequest(url, body, true, true, true);
                NetworkManager.PrintDebug(response);
                if (response.IsSuccessStatusCode)
                {
                    return new RequestResult<Payment>(
                        await response.Content.ReadFromJsonAsync<Payment>());
                }
                else
                {
                    return new RequestResult<Payment>(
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
        /// Fetches the saved cards with a GET and no query parameters. An empty array from the
        /// server gives a result whose data is an empty list.
        /// </summary>
        public async Task<RequestResult<List<Card>>> GetCards()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }

                // Set up parameters and call server
                NetworkManager networkManager = new NetworkManager();
                string url = NetworkConstants.BasePath + "/v1/payments/saved-cards";
                HttpResponseMessage response = await networkManager.GetRequest(url, null, true, true, true, true);
                NetworkManager.PrintDebug(response);
                if (response.IsSuccessStatusCode)
                {
                    return new RequestResult<List<Card>>(
                        await response.Content.ReadFromJsonAsync<List<Card>>());
                }
                else
                {
                    return new RequestResult<List<Card>>(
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
        /// Reports a transaction's status after payment. It sends AmountWithMPayFee instead of
        /// Amount, adds IsAppleGooglePay, and leaves out saveAsTemplate and customSelectedItems, so
        /// this body does not have the same shape as the payment bodies.
        /// </summary>
        public async Task<RequestResult<PaymentStatusResponse>> PostPaymentStatus(string transactionId, PaymentData payment, bool saveCard)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }

                NetworkManager networkManager = new NetworkManager();
                string url = NetworkConstants.BasePath + "/v1/payments/status";
                var body = new Dictionary<string, object>
                {
                    { "clientIPAddress", "203.0.113.10" },
                    { "transactionId", transactionId },
                    { "invoiceId", payment.InvoiceId },
                    { "orderKey", payment.OrderKey },
                    { "amount", ParsersUtils.ParseStringDecimal(payment.AmountWithMPayFee) },
                    { "language", language },
                    { "serviceId", payment.Service.ServiceID },
                    { "serviceProviderName", TranslationUtils.GetTranslatedField(payment.Service.ServiceProviderName) },
                    { "serviceName", TranslationUtils.GetTranslatedField(payment.Service.Name) },
                    { "serviceIcon", payment.Service.Icon },
                    { "templateName", TranslationUtils.GetTranslatedField(payment.Service.Name) },
                    { "serviceOrders", this.GetServicesAsObject(payment.Beneficiaries) },
                    { "invoiceProperties", this.GetPropsAsObject(payment.Properties) },
                    { "IsAppleGooglePay", payment.IsAppleGooglePay },
                };

                Logg.Log("BODY: " + Newtonsoft.Json.JsonConvert.SerializeObject(body,  Newtonsoft.Json.Formatting.Indented));
                HttpResponseMessage response = await networkManager.PostRequest(url, body, true, true, true);
                NetworkManager.PrintDebug(response);
                if (response.IsSuccessStatusCode)
                {
                    return new RequestResult<PaymentStatusResponse>(
                        await response.Content.ReadFromJsonAsync<PaymentStatusResponse>());
                }

                // Here a server error yields a RequestResult with an error, as in the other calls,
                // so callers can tell it apart from no connectivity.
                return new RequestResult<PaymentStatusResponse>(
                    error: NetworkManager.DeserializeError(response));
            }
            catch (Exception ex)
            {
                Logg.Log(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Maps each Prop to a dictionary with camelCase keys, keeping each Specified flag next to
        /// its value. Id is sent as propId, and the output follows the input order. A null list
        /// throws from the foreach, and an empty list gives an empty array in the body.
        /// </summary>
        private List<object> GetPropsAsObject(List<Prop> props)
        {
            List<object> propsAsObject = new List<object>();
            foreach (Prop item in props)
            {
                var body = new Dictionary<string, object>
                {
                    { "displayName", item.DisplayName },
                    { "displayOrder", item.DisplayOrder },
                    { "displayOrderSpecified", item.DisplayOrderSpecified },
                    { "propId", item.Id },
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

                propsAsObject.Add(body);
            }

            return propsAsObject;
        }

        /// <summary>
        /// Turns each beneficiary into a service order: Beneficiary.Key becomes serviceId and
        /// Beneficiary.Value becomes serviceName. For example, Key "7", Value "Water" and Amount 50
        /// give {serviceId: "7", serviceName: "Water", amount: 50}. A null list throws, as in
        /// GetPropsAsObject.
        /// </summary>
        private List<object> GetServicesAsObject(List<BeneficiaryAmount> beneficiaries)
        {
            List<object> beneficiariesAsObject = new List<object>();
            foreach (BeneficiaryAmount item in beneficiaries)
            {
                var body = new Dictionary<string, object>
                {
                    { "serviceId", item.Beneficiary.Key },
                    { "serviceName", item.Beneficiary.Value },
                    { "amount", item.Amount },
                };

                beneficiariesAsObject.Add(body);
            }

            return beneficiariesAsObject;
        }

        /// <summary>
        /// Reduces each custom selection to its type and value only.
        /// </summary>
        private List<object> GetCustomizedSelectionsAsObject(List<CustomSelectedItem> items)
        {
            List<object> customItemsAsObject = new List<object>();
            // A null list yields an empty list instead of throwing, unlike the other two helpers.
            if (items == null)
            {
                return customItemsAsObject;
            }

            foreach (CustomSelectedItem item in items)
            {
                var body = new Dictionary<string, object>
                {
                   { "type", item.Type },
                   { "value", item.Value },
                };

                customItemsAsObject.Add(body);
            }

            return customItemsAsObject;
        }
    }
}
