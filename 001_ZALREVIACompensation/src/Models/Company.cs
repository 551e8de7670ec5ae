using System.Collections.Generic;
using ZALREVIA.Shared.Networking.Models.Compensations.ResponseModels;

namespace ZALREVIA.Compensation.Models
{
    /// <summary>
    /// A company of the signed-in user (from the stored company data), with what the eligibility
    /// check returned for it.
    /// </summary>
    public class Company
    {
        public string Name { get; set; }
        public string Idno { get; set; }
        public List<CompensationInvoice> Invoices { get; set; }
        public bool AskForAdditionalAid { get; set; }
    }
}
