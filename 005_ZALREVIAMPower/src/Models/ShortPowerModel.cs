/*
 * Flat record that pairs an integer Value with a text Label. It also carries the service
 * provider's identifiers, name, type and category, the allowed person types, and four flags.
 */
using ZALREVIA.MPower.Enums;

namespace ZALREVIA.MPower.Models;

using System.Collections.Generic;

public class ShortPowerModel
{
    public List<int> AllowedPersonType { get; set; }
    public string ServiceProviderName { get; set; }
    public int ServiceProviderId { get; set; }
    public int ServiceProviderType { get; set; }
    public string ServiceProviderCategoryName { get; set; }
    public string ServiceProviderIdno { get; set; }
    public bool RequiresAcceptance { get; set; }
    public bool IsDelegate { get; set; }
    public bool IsFreeForm { get; set; }
    public int Value { get; set; }
    public string Label { get; set; }
    public bool AuthorizedIsLegal { get; set; }
}
