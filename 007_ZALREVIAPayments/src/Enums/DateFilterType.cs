namespace ZALREVIA.Payments.Enums;

/// <summary>
/// The date filters; the first is the default.
/// </summary>
public enum DateFilterType
{
    FirstFilter,
    SecondFilter,
    ThirdFilter,
    Custom
}
