/*
 * Driver licence data: holder details, document number, issue and expiry dates, issuer, and
 * categories that each carry their own expiry and restrictions. The dates are nullable, so an
 * absent date stays null rather than DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace MWallet.Contract.Models.Identities
{
    public class DriverLicense
    {
        public string FamilyName { get; set; }
        public string GivenName { get; set; }
        public string Sex { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string CountryOfBirth { get; set; }
        public string LocalityOfBirth { get; set; }
        public string Citizenship { get; set; }
        public string Photo { get; set; }
        public string Signature { get; set; }
        public string Number { get; set; }
        public string IDNP { get; set; }
        public DateTime? IssueDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public string IssuedBy { get; set; }
        public IEnumerable<DriverLicenseCategory> Categories { get; set; }
    }
}
