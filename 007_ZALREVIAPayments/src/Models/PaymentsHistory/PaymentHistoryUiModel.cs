/*
 * Flattens a payment history entry for display, with amount, provider, status, references and
 * dates as text, keeping the source record in OriginalModel as an untyped object.
 */
namespace ZALREVIA.Payments.Models.PaymentsHistory
{
    public class PaymentHistoryUiModel
    {
        public decimal Amount { get; set; }
        public string PaymentId { get; set; }
        public string PaymentProvider { get; set; }
        public int PaymentStatus { get; set; }
        public string Name { get; set; }
        public string Date { get; set; }
        public string OrderKey { get; set; }
        public string DisplayAmount { get; set; }
        public string ServiceId { get; set; }
        /// <summary>
        /// Date is parsed with the current culture; null or unparsable text throws when this getter
        /// is read.
        /// </summary>
        public string Date_dd_MM_yyyy => DateTime.Parse(Date).ToString("dd.MM.yyyy");
        public string MPayReference { get; set; }
        public string SapiConfirmedDate { get; set; }
        public string ServiceIcon { get; set; }
        public object OriginalModel { get; set; }
    }
}
