/*
 * Represents one incoming payment history entry and derives display text from it. Missing invoice
 * and provider values show as dashes, the payment time falls back to the import date, the period
 * is split into year and month, and the amount is formatted through ParsersUtils.
 */
using ZALREVIA.Payments.Utils;
using System.Globalization;

namespace ZALREVIA.Payments.Models.PaymentsHistory
{

    public class PayinHistoryModel
    {
        public decimal Amount { get; set; }
        public string BlockedByBank { get; set; }
        public string FullName { get; set; }
        public string Idnp { get; set; }
        public DateTime ImportDate { get; set; }
        public string OrderKey { get; set; }
        public string PaidAtBank { get; set; }
        public DateTime PaidDate { get; set; }
        public string PayoutID { get; set; }
        public string Period { get; set; }
        public string RecommendedPayDate { get; set; }
        public string ServiceCode { get; set; }
        public string ServiceName { get; set; }
        public string Status { get; set; }

        public string ServiceIcon { get; set; }
        public string InvoiceId => !string.IsNullOrEmpty(PayoutID) ? PayoutID : "-";
        public string PayProvider => !string.IsNullOrEmpty(PaidAtBank) ? PaidAtBank : "-";
        public DateTime PayAtTime
        {
            get
            {
               // A PaidDate in year 1 is the default DateTime, meaning unset, so ImportDate is
               // shown instead.
               return PaidDate.Year != 1? PaidDate: ImportDate;
            }
        }
        public string PeriodFormatted
        {
            get
            {
                // Period is read as four year characters and then the rest, so "YYYYMM" becomes
                // "YYYY.MM"; null or text shorter than four characters throws.
                string luna = Period.Substring(4);
                string data = Period.Substring(0, 4) + "." +  luna;
                return data;
            }
        }

        public string AmountFormatted
        {
            get
            {
                // Amount is written with the invariant culture, so the separator is always '.',
                // before ParsersUtils parses and formats it.
                return ParsersUtils.FormatDecimal(ParsersUtils.ParseStringDecimal(Amount.ToString(CultureInfo.InvariantCulture)));
            }
        }
    }
}
