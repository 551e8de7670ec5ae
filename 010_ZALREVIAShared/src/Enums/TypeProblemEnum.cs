/*
 * Categories a problem can be put under, from interface issues to other.
 */
namespace ZALREVIA.Shared.Enums;

public enum TypeProblemEnum
{
    InterfaceIssue,
    IncorrectData,
    Auth,
    Crash,
    General,
    Other
}
