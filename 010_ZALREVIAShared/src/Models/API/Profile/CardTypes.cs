/*
 * Card brands. The converter writes them to JSON as names rather than numbers, and Unknown is
 * zero.
 */
using System.Text.Json.Serialization;

namespace ZALREVIA.Shared.Models.API.Profile;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum CardTypes
{
    Unknown = 0,
    Visa = 1,
    Mastercard = 2,
    AmericanExpress = 3,
    Discover = 4
}
