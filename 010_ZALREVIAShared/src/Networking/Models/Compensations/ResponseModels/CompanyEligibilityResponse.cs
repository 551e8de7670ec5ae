/*
 * Eligibility answer for one company: its Idno, whether to ask about additional aid, and the
 * invoices found for it.
 */
using System.Collections.Generic;

namespace ZALREVIA.Shared.Networking.Models.Compensations.ResponseModels
{
    public class CompanyEligibilityResponse
    {
        public string Idno { get; set; }
        public bool AskForAdditionalAid { get; set; }
        public List<CompensationInvoice> Invoices { get; set; }
    }

    public class CompensationInvoice
    {
        public string CustomerNumber { get; set; }
        public string InvoiceNumber { get; set; }
    }
}
