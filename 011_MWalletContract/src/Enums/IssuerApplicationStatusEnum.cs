/*
 * Issuer application state, Requested 0 or Approved 1, serialized as names.
 */
using System.Text.Json.Serialization;

namespace MWallet.Contract.Enums
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum IssuerApplicationStatusEnum
    {
        Requested = 0,
        Approved
    }
}
