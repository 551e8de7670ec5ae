/*
 * Text values for the dark, light and system choices.
 */
namespace ZALREVIA.Shared.Constants;

public static class StringConstants
{
    public const string Dark = "Dark";
    public const string Light = "Light";
    public const string System = "System";
}
