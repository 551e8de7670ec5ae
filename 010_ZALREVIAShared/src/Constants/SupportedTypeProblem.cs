/*
 * Builds the problem categories for a report. Each entry pairs a TypeProblemEnum value with a
 * numeric code from 0 to 5 and a description looked up through the localization manager.
 */
using ZALREVIA.Shared.Enums;
using ZALREVIA.Shared.Models;
using LocalizationResourceManager.Maui;

namespace ZALREVIA.Shared.Constants;

public static class SupportedTypeProblem
{
    /// <summary>
    /// Each call builds a new list of new models, so a caller can change its copy without affecting
    /// others. The resource lookup sits inside each lambda, so it runs when LocalizedString invokes
    /// it, not when the list is built.
    /// </summary>
    public static List<TypeProblemModel> TypeProblems(
        ILocalizationResourceManager localizationResourceManager) => new()
    {
        new TypeProblemModel
        {
            // Code is set on its own rather than cast from Type, so the codes 0 to 5 follow list
            // order and do not depend on the enum's numeric values.
            Type = TypeProblemEnum.InterfaceIssue,
            Description = new LocalizedString(() => localizationResourceManager["ReportUIIssue"]),
            Code =
                0
        },
        new TypeProblemModel
        {
            Type = TypeProblemEnum.IncorrectData,
            Description = new LocalizedString(() => localizationResourceManager["ReportIncorrectData"]),
            Code =
                1
        },
        new TypeProblemModel
        {
            Type = TypeProblemEnum.Auth,
            Description = new LocalizedString(() => localizationResourceManager["ReportAuthError"]),
            Code = 2
        },
        new TypeProblemModel
        {
            Type = TypeProblemEnum.Crash,
            Description = new LocalizedString(() => localizationResourceManager["ReportCrashError"]),
            Code =
                3
        },
        new TypeProblemModel
        {
            Type = TypeProblemEnum.General,
            Description = new LocalizedString(() => localizationResourceManager["ReportGeneralError"]),
            Code =
                4
        },
        new TypeProblemModel
        {
            Type = TypeProblemEnum.Other,
            Description = new LocalizedString(() => localizationResourceManager["ReportOtherError"]),
            Code =
                5
        }
    };
}
