namespace ZALREVIA.MPower.Enums;

/// <summary>
/// The list section of a power, as the server sends it in stateData.relativeState.
/// </summary>
public enum ExtendedPowerType
{
    Granted = 0,
    Received = 1
}
