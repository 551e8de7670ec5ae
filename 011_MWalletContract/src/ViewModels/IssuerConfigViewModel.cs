/*
 * Issuer setup view: agent URL, public invitation, a list of issuer schema strings, and whether
 * this config is the default.
 */
using System.Collections.Generic;

namespace MWallet.Contract.ViewModels
{
    public class IssuerConfigViewModel
    {
        public string AgentUrl { get; set; }
        public string PublicInvitation { get; set; }
        public IEnumerable<string> IssuerSchemas { get; set; }
        public bool IsDefault { get; set; }
    }
}
