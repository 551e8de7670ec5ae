/*
 * Records a paid invoice's confirmation: service, order, customer, payment id and time, and total,
 * with lines and properties typed by the service-side Line and Properties classes.
 */
namespace ZALREVIA.Payments.Models.Invoices;
public class InvoiceConfirmationModel
{
    public string ServiceID { get; set; }
    public string OrderKey { get; set; }
    public string Reason { get; set; }
    /// <summary>
    /// Currency is a number here, while InvoiceDetailsModel keeps it as text.
    /// </summary>
    public int Currency { get; set; }
    public string CustomerType { get; set; }
    public string CustomerID { get; set; }
    public string CustomerName { get; set; }
    public List<Line> Lines { get; set; }
    public List<Properties> Properties { get; set; }
    public string InvoiceID { get; set; }
    public bool IsServiceProviderInformed { get; set; }
    public DateTime PaidAt { get; set; }
    public string PaymentID { get; set; }
    public double TotalAmount { get; set; }
    public string ServiceIcon { get; set; }

}
