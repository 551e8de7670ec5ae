/*
 * Tells whether a dismissal came from a gesture or from code.
 */
namespace ZALREVIA.Shared.BottomSheet2;

public enum DismissOrigin
{
    Gesture,
    Programmatic
}
