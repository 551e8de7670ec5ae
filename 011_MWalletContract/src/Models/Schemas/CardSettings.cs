/*
 * Card layout settings. Type uses System.Text.Json's string enum converter, not Newtonsoft's, so
 * it is written as its member name.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using MWallet.Contract.Enums;

namespace MWallet.Contract.Models.Schemas
{
    public class CardSettings
    {
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public DocumentCardTypeEnum Type { get; set; }
        public Dictionary<string, string> Mappings { get; set; }
    }
}
