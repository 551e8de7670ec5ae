/*
 * One licence category with its restrictions. Its expiry is read and written by Newtonsoft as Unix
 * epoch seconds, not as an ISO date string.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MWallet.Contract.Models.Identities
{
    public class DriverLicenseCategory
    {
        public string Name { get; set; }
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime? ExpirationDate { get; set; }
        public IEnumerable<DriverLicenseCategoryRestriction> Restrictions { get; set; }
    }
}
