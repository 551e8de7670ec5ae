/*
 * Chooses between a regular look and a destructive look for a modal.
 */
namespace ZALREVIA.Shared.Components.Enums;

public enum ModalStyle
{
    Regular,
    Destructive
}
