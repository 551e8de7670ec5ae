/*
 * The states a tag can show, from muted through to danger.
 */
namespace ZALREVIA.Shared.Components.Enums;

public enum TagState { Muted, Neutral, Accent, Success, Brand, Danger }
