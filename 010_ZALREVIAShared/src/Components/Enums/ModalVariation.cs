/*
 * Modal layout choices: a single arrangement, a horizontal one or a vertical one.
 */
namespace ZALREVIA.Shared.Components.Enums;

public enum ModalVariation { Single, Horizontal, Vertical }
