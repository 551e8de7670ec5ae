/*
 * Holds a QR header GUID and the QR content as text.
 */
using System;

namespace ZALREVIA.Payments.Models.Forms
{
    public class MiaPaymentResponse
    {
        public Guid QrHeaderUuid { get; set; }
        public string QrAsText { get; set; }
    }
}
