namespace ZALREVIA.Payments.Enums;

/// <summary>
/// The side a control is placed on.
/// </summary>
public enum SidePlacedEnum
{
    Left,
    Right,
    Top
}
