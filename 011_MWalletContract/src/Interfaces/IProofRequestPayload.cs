/*
 * Fields a proof request payload exposes: IDNP, subject id, access token, schema id, a
 * default-list flag and a list of AdditionalParam entries.
 */
using MWallet.Contract.Models.Identities;
using System.Collections.Generic;

namespace MWallet.Contract.Interfaces
{
    public interface IProofRequestPayload
    {
        public string IDNP { get; set; }
        public string SubjectId { get; set; }
        public string AccessToken { get; set; }
        public string SchemaId { get; set; }
        public bool IsDefaultList { get; set; }
        public List<AdditionalParam> AdditionalParams { get; set; }
    }
}
