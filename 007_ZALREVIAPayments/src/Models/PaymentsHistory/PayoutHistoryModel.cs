/*
 * Describes one outgoing payment history entry: credit IBAN, payment and confirmation dates as
 * text, references, provider, status text, reason, service and a decimal total.
 */
namespace ZALREVIA.Payments.Models.PaymentsHistory;

public class PayoutHistoryModel
{
    public string CreditIBAN { get; set; }
    public string DateOfPayment { get; set; }
    public string MPayReference { get; set; }
    public string OrderKey { get; set; }
    public string PaymentID { get; set; }
    public string PaymentProvider { get; set; }
    public string PaymentStatus { get; set; }
    public string Reason { get; set; }
    public string SapiConfirmedDate { get; set; }
    public string ServiceID { get; set; }
    public string ServiceIcon { get; set; }
    public decimal TotalAmount { get; set; }
}
