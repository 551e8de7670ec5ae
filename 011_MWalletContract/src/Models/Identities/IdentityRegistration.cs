/*
 * Registration record of an identity. Through Newtonsoft converters its dates are read and written
 * as Unix epoch seconds, and Status as the enum member's name rather than a number.
 */
using System;
using MWallet.Contract.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MWallet.Contract.Models.Identities
{
    public class IdentityRegistration
    {
        public string Type { get; set; }
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime? RegistrationDate { get; set; }
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime? ExpirationDate { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public RegistrationStatusEnum? Status { get; set; }
        public IdentityAddress Address { get; set; }
    }
}
