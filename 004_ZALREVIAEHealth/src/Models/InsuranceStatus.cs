using ZALREVIA.MyData.Src.Models.Api;

namespace ZALREVIA.EHealth.Models;

/// <summary>
/// The user's health insurance: Insured is null when the insurance register does not know the
/// person; FamilyDoctor is the doctor the user is registered with, if any.
/// </summary>
public class InsuranceStatus
{
    public bool? Insured { get; set; }
    public FamilyDoctor FamilyDoctor { get; set; }
}
