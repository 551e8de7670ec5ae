/*
 * Request body for a compensation claim: the requestor's identity, contact data and consent, the
 * requested date, other aid, bank details, and two invoice lists. CustomInvoices carry invoice
 * data entered by the user, each with an attached file. DefaultInvoices reuse the
 * CompensationInvoice shape returned by the eligibility response, identified only by customer and
 * invoice number.
 */
using System;
using System.Collections.Generic;
using ZALREVIA.Shared.Networking.Models.Compensations.ResponseModels;

namespace ZALREVIA.Shared.Networking.Models.Compensations.RequestModels
{
    public class CompensationRequest
    {
        public string RequestorFirstName { get; set; }
        public string RequestorLastName { get; set; }
        public string RequestorCompanyName { get; set; }
        public string RequestorIdnp { get; set; }
        public string RequestorIdno { get; set; }
        public string RequestorEmail { get; set; }
        public string RequestorPhone { get; set; }
        public bool RequestorConsent { get; set; }
        public DateTime RequestedDate { get; set; }

        public bool OtherAid { get; set; }
        /// <summary>
        /// The aid amount is a string here, unlike CustomInvoice.Amount, which is a double.
        /// </summary>
        public string AidAmount { get; set; }
        public string Iban { get; set; }

        public string BankCode { get; set; }
        public List<CustomInvoice> CustomInvoices { get; set; }
        public List<CompensationInvoice> DefaultInvoices { get; set; }
    }

    /// <summary>
    /// An invoice typed in by the user, with its date, amount, voltage type, provider and
    /// supporting file.
    /// </summary>
    public class CustomInvoice
    {
        public string InvoiceNumber { get; set; }
        public string CustomerNumber { get; set; }
        public DateTime IssueDate { get; set; }
        public double Amount { get; set; }
        public string VoltageType { get; set; }
        public string Provider { get; set; }
        public FileAttachment File { get; set; }
    }

    /// <summary>
    /// The file travels as text in FileContent, alongside its name and type.
    /// </summary>
    public class FileAttachment
    {
        public string FileName { get; set; }     
        public string FileType { get; set; } 
        public string FileContent { get; set; }
    }
}
