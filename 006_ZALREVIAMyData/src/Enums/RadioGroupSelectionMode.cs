/*
 * Lists two selection modes for a radio group: single and multiple.
 */
namespace ZALREVIA.MyData.Src.Enums
{
    public enum RadioGroupSelectionMode
    {
        Single,
        Multiple
    }
}
