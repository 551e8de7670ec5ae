/*
 * Describes a user and the contexts they can act in: ConfirmActionResponse holds a PowerUser,
 * whose Contexts list holds ActionContext entries with identifiers, a role and DelegateCan
 * permission flags.
 */
using System.Collections.Generic;

namespace ZALREVIA.MPower.Models;

/// <summary>
/// Has the same fields as Context in MyPowerModel.cs, except that Authorization is a string here
/// and CanHaveTemplates and IsConsul are absent.
/// </summary>
public class ActionContext
{
    public string Id { get; set; }
    public bool IsLegal { get; set; }
    public string Idn { get; set; }
    public string Idnp { get; set; }
    public string Role { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Authorization { get; set; }
    public bool IsDelegate { get; set; }
    public bool DelegateAllAuthorizationTypes { get; set; }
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
    public bool IsAuthorizationContext { get; set; }
}

public class ConfirmActionResponse
{
    public bool IsAuthenticated { get; set; }
    public bool IsAdmin { get; set; }
    public string CurrentContextId { get; set; }
    public PowerUser User { get; set; }
    public bool AcceptedTermsAndConditions { get; set; }
}

public class PowerUser
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string UserName { get; set; }
    public string UserIdnp { get; set; }
    /// <summary>
    /// Left null when the JSON has no contexts, so check it before iterating.
    /// </summary>
    public List<ActionContext> Contexts { get; set; }
}
