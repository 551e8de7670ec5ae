/*
 * Consent payload that Newtonsoft writes with one-letter keys: i for the document ids, v for the
 * template id, t for the optional ValidUntil.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MWallet.Contract.Models.Presentations
{
    public class Consent
    {
        [JsonProperty("i")]
        public IEnumerable<Guid> DocumentIds { get; set; }
        [JsonProperty("v")]
        public Guid VerificationTemplateId { get; set; }
        [JsonProperty("t")]
        public ulong? ValidUntil { get; set; }
    }
}
