/*
 * Lists two radio button styles: circle and checkmark.
 */
namespace ZALREVIA.MyData.Src.Models
{
    public enum RadioButtonType
    {
        Circle,
        Checkmark
    }
}
