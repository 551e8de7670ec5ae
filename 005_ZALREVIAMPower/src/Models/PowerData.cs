/*
 * Pairs a PowerTemplateModel with Options that describe its authorization type: custom field
 * definitions, allowed person types and several flags.
 */
namespace ZALREVIA.MPower.Models;

public class PowerData
{
    public Options Options { get; set; }
    public PowerTemplateModel Authorization { get; set; }
}

/// <summary>
/// Only the custom fields and the two person-type lists are typed; the other lists hold plain
/// objects, so their items expose no known members here.
/// </summary>
public class Options
{
    public object ServiceProviderName { get; set; }
    public bool IsDelegateAuthorization { get; set; }
    public string AuthorizationTemplate { get; set; }
    public object PublicRegisterName { get; set; }
    public bool IsFreeForm { get; set; }
    public List<object> Templates { get; set; }
    public List<AuthorizationTypeCustomField> AuthorizationTypeCustomFields { get; set; }
    public List<object> AuthorizationTypeInformationalFields { get; set; }
    public List<object> AuthorizationTypeCosignerFields { get; set; }
    public List<int> AuthorizedPersonTypes { get; set; }
    public List<int> AuthorizingPersonTypes { get; set; }
    public bool CanEditAuthorizing { get; set; }
    public int ServiceProviderType { get; set; }
    public int AuthorizingContext { get; set; }
}
