/*
 * Shape of the /v1/mpower/me reply read by MainMPowerService.GetMyPowerData: MyPowerModel holds
 * the authentication and admin flags, the current context id and a User, whose Contexts list
 * describes each context the user can act in along with its delegate permission flags.
 */
using System.Collections.Generic;

namespace ZALREVIA.MPower.Models
{
    public class Context
    {
        public string Id { get; set; }
        public bool IsLegal { get; set; }
        public string Idn { get; set; }
        public string Idnp { get; set; }
        public string Role { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Typed as object, so System.Text.Json's ReadFromJsonAsync leaves it as a JsonElement
        /// rather than a string or a model.
        /// </summary>
        public object Authorization { get; set; }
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
        public bool CanHaveTemplates { get; set; }
        public bool IsConsul { get; set; }
    }

    public class MyPowerModel
    {
        public bool IsAuthenticated { get; set; }
        public bool IsAdmin { get; set; }
        public string CurrentContextId { get; set; }
        public User User { get; set; }
        public bool AcceptedTermsAndConditions { get; set; }
    }

    public class User
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string UserName { get; set; }
        public string UserIdnp { get; set; }
        /// <summary>
        /// Null when the reply omits contexts.
        /// </summary>
        public List<Context> Contexts { get; set; }
    }
}
