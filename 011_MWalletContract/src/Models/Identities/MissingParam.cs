/*
 * Named, typed parameter with a list of value-and-title options.
 */
using System.Collections.Generic;

namespace MWallet.Contract.Models.Identities
{
    public class MissingParam
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public List<MissingParamOption> Options { get; set; }
    }
}
