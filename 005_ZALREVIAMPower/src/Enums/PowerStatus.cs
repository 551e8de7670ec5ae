namespace ZALREVIA.MPower.Enums;

/// <summary>
/// The status buckets of the list's filter chips; a lookup by code sends the same numbers.
/// </summary>
public enum PowerStatus
{
    All,
    Valid,
    Invalid,
    OnHold,
    Draft
}
