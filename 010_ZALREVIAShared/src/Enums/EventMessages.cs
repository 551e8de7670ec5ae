/*
 * Identifiers for app-wide messages, each with a fixed numeric value.
 */
namespace ZALREVIA.Shared.Enums;

public enum EventMessages
{
    ChangedLanguageEvent = 0,
    OtherEvent = 1,
    OnResumeEvent = 2,
    OnThemeChanged = 3,
}
