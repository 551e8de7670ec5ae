using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.Profile.Models;

/// <summary>
/// A role the citizen can act in: the person (Idno holds the IDNP) or one of the companies.
/// </summary>
public class RoleModel
{
    public string Name { get; set; }
    public string Idno { get; set; }
    public bool IsLegal { get; set; }
    public string Type => IsLegal ? Translations.LegalPerson : Translations.Individual;
}
