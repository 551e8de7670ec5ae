/*
 * Carries a payment preprocessing result, mapping the JSON keys mPayOrderKey and isReadyMpay onto
 * these properties.
 */
using Newtonsoft.Json;

namespace ZALREVIA.MyData.Models.Api
{
    public class PreprocessDebtInvoiceForPaymentResult
    {
        [JsonProperty("mPayOrderKey")]
        public string MPayOrderKeyField { get; set; }
        [JsonProperty("isReadyMpay")]
        public bool IsReadyMpayField { get; set; }
    }
}
