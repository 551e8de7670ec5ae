namespace ZALREVIA.MPower.Enums;

/// <summary>
/// The empowered party's type, numbered as the codes of ShortPowerModel.AllowedPersonType.
/// </summary>
public enum PersonTypeEnum
{
    Individual = 1,
    Legal = 2
}
