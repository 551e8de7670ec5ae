namespace ZALREVIA.MPower.Enums;

/// <summary>
/// Which side of a power the user stands on: the one who gives it or the one who receives it.
/// </summary>
public enum PowerType
{
    Giving,
    Receiving
}
