/*
 * A document as a list of fields, plus a list of missing parameters that each have options.
 */
using System.Collections.Generic;

namespace MWallet.Contract.Models.Identities
{
    public class GenericDocument
    {
        public List<DocumentField> Data { get; set; }
        public List<MissingParam> MissingParams { get; set; }
    }
}
