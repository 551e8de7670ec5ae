/*
 * Carries a transaction id, a payment URL and a status, all strings.
 */
namespace ZALREVIA.Payments.Models.Forms
{
    public class Payment
    {
        public string TransactionID { get; set; }
        public string PaymentUrl { get; set; }
        public string Status { get; set; }
    }
}
