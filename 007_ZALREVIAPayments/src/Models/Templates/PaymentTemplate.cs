/*
 * Holds a saved payment template: amount, transaction and client details, Idnp, invoice and order
 * keys, service names and icon, locality and region, and its invoice properties and service
 * orders.
 */
using ZALREVIA.Payments.Models.Forms;
using System.Text.Json;

namespace ZALREVIA.Payments.Models.Templates;

public class PaymentTemplate
{
    public string Id { get; set; }
    public string TransactionId { get; set; }
    public decimal Amount { get; set; }
    public string ClientIPAddress { get; set; }
    public string Idnp { get; set; }
    public string InvoiceId { get; set; }
    public string OrderKey { get; set; }
    public string ServiceId { get; set; }
    public string ServiceProviderName { get; set; }
    public string ServiceName { get; set; }
    public string ServiceIcon { get; set; }
    public string TemplateName { get; set; }
    public string LocalityName { get; set; }
    public string RegionName { get; set; }
    public string CustomSelectedItems { get; set; }

    /// <summary>
    /// Each read deserializes CustomSelectedItems anew with System.Text.Json, matching property
    /// names case-sensitively; null text throws, and the JSON text "null" gives null.
    /// </summary>
    public List<CustomSelectedItem> CustomSelectList => JsonSerializer.Deserialize<List<CustomSelectedItem>>(CustomSelectedItems);

    public List<InvoiceProperty> InvoiceProperties { get; set; }
    public List<ServiceOrder> ServiceOrders { get; set; }
    public DateTime CreatedAt { get; set; }
}
