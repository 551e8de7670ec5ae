/*
 * Holds a card payment outcome: the Result as a PaymentStatus value, plus provider fields such as
 * ResultCode, ThreeDSecure, Rrn, ApprovalCode, CardNumber and the ReccPmntId and its expiry, all
 * kept as text.
 */
using ZALREVIA.Payments.Enums;

namespace ZALREVIA.Payments.Models.PaymentProcess
{
    public class PaymentStatusResponse
    {
        public PaymentStatus Result { get; set; }
        public string ResultPs { get; set; }
        public string ResultCode { get; set; }
        public string ThreeDSecure { get; set; }
        public string Rrn { get; set; }
        public string ApprovalCode { get; set; }
        public string CardNumber { get; set; }
        public string Aav { get; set; }
        public string ReccPmntId { get; set; }
        public string ReccPmntExpiry { get; set; }
        public string MrchTrabsactionId { get; set; }
        public string Warning { get; set; }

    }
}
