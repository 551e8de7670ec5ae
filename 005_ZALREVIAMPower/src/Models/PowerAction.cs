namespace ZALREVIA.MPower.Models;

/// <summary>
/// An action on a power; the server numbers them from 1 (PowerDetailsService sends the value + 1).
/// </summary>
public enum PowerAction
{
    Emit,
    Revoke,
    Suspend
}
