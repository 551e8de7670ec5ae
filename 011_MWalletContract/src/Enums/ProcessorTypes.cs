/*
 * Processor kinds, serialized as names; Auto is 0, then DigitalIdentity 1 through Manual 5.
 */
using System.Text.Json.Serialization;

namespace MWallet.Contract.Enums
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ProcessorTypes : int
    {
        Auto = 0,
        DigitalIdentity = 1,
        DrivingLicense,
        VehicleRegistration,
        MinorsIdentity,
        Manual
    }
}
