/*
 * One problem category: enum type, localized description and the integer code paired with it.
 */
using ZALREVIA.Shared.Enums;
using LocalizationResourceManager.Maui;

namespace ZALREVIA.Shared.Models;

public class TypeProblemModel
{
    public TypeProblemEnum Type { get; set; }
    public LocalizedString Description { get; set; }
    public int Code { get; set; }
}
