/*
 * Holds history filter criteria: optional From and To dates and query text.
 */
namespace ZALREVIA.Payments.Models.PaymentsHistory
{
    public class PaymentHistoryFilter
    {
        public DateTime? From { get; set; } = null;
        public DateTime? To { get; set; } = null;
        public string Query = "";
    }
}
