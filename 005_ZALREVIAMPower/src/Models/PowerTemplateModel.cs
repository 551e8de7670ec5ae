/*
 * Carries an authorization's values, delegation permissions and custom field values, together with
 * the definition record for custom fields. Many members are typed as object, so their shape
 * depends on what a deserializer put there. Each CustomPowerFieldValue points at a field only
 * through AuthorizationTypeCustomFieldId, and nothing here resolves that id.
 */
namespace ZALREVIA.MPower.Models;

using ZALREVIA.MPower.Enums;
using System;
using System.Collections.Generic;

public class PowerTemplateModel
{
    public int Id { get; set; }
    /// <summary>
    /// Names, identifiers and validity dates are all typed as object, so nothing here fixes their
    /// runtime type.
    /// </summary>
    public object AuthorizedIdn { get; set; }
    public object AuthorizingIdn { get; set; }
    public int ServiceProviderId { get; set; }
    public object ServiceProviderCategoryName { get; set; }
    public int ServiceProviderType { get; set; }
    public object AuthorizedName { get; set; }
    public object AuthorizingName { get; set; }
    public object AuthorizingContextIdn { get; set; }
    public object AuthorizingContextName { get; set; }
    public bool AuthorizedIsLegal { get; set; }
    public object ValidFrom { get; set; }
    public object ValidTo { get; set; }
    public int AuthorizationTypeId { get; set; }
    public object Mentions { get; set; }
    public object AuthorizedLastName { get; set; }
    public int AuthorizationValidityPeriod { get; set; }
    public List<CustomPowerFieldValue> CustomFieldValues { get; set; }
    public List<object> InformationalFieldValues
    {
        get; set;
    }

    public List<object> CosignersFieldValues { get; set; }
    public bool PartialEdit { get; set; }
    public List<object> DelegateAuthorizations { get; set; }
    public bool DelegateAllAuthorizationTypes { get; set; }
    /// <summary>
    /// The Delegate flags are independent booleans; nothing in this class ties them to
    /// DelegateAllAuthorizationTypes or to DelegateAuthorizations.
    /// </summary>
    public bool DelegateCanCreate { get; set; }
    public bool DelegateCanEdit { get; set; }
    public bool DelegateCanView { get; set; }
    public bool DelegateCanEmit { get; set; }
    public bool DelegateCanAccept { get; set; }
    public bool DelegateCanReject { get; set; }
    public bool DelegateCanDismiss { get; set; }
    public bool DelegateCanRevoke { get; set; }
    public bool DelegateCanSuspend { get; set; }
    public bool DelegateCanCancelSuspendation { get; set; }
    public object FreeFormText { get; set; }
}

/// <summary>
/// Defines one custom field: mandatory and read-only flags, a field type, layout values, and
/// untyped SelectValues.
/// </summary>
public class AuthorizationTypeCustomField
{
    public int Id { get; set; }
    public string Name { get; set; }
    public bool IsMandatory { get; set; }
    public CustomFieldTypes Type { get; set; }
    public int ShowedLength { get; set; }
    public int PaddingLevel { get; set; }
    public bool IsPublic { get; set; }
    public bool IsReadonly { get; set; }
    public object SelectValues { get; set; }
}

public class CustomPowerFieldValue
{
    public int Id { get; set; }
    public int AuthorizationTypeCustomFieldId { get; set; }
    public object Value { get; set; }
    public object Label { get; set; }
}
