/*
 * Identity document data: holder details, document type, series, number, validity dates, issuer
 * and status, plus a nested registration with an address. Unlike IdentityRegistration's dates,
 * these carry no Unix converter, so Newtonsoft writes them in its default date format.
 */
using System;
using MWallet.Contract.Enums;

namespace MWallet.Contract.Models.Identities
{
    public class Identity
    {
        public string FamilyName { get; set; }
        public string GivenName { get; set; }
        public string Sex { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string Citizenship { get; set; }
        public string Photo { get; set; }
        public string Signature { get; set; }
        public string Type { get; set; }
        public string Series { get; set; }
        public string Number { get; set; }
        public DateTime? IssueDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public string IssuedBy { get; set; }
        public string Status { get; set; }

        public IdentityRegistration Registration { get; set; }
        public string IDNP { get; set; }
    }
}
