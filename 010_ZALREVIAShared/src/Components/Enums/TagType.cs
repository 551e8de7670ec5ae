/*
 * A tag's emphasis, either subtle or strong.
 */
namespace ZALREVIA.Shared.Components.Enums;

public enum TagType { Subtle, Strong }
