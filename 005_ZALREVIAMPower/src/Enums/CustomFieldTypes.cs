namespace ZALREVIA.MPower.Enums;

/// <summary>
/// The input a custom field of a power type asks for.
/// </summary>
public enum CustomFieldTypes
{
    TextString,
    MConnectConnection,
    TextBox,
    Data,
    Checkbox,
    TextLabel
}
