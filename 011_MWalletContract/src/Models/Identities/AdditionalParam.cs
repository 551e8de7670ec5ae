/*
 * Name, type label and untyped value of one extra parameter.
 */
namespace MWallet.Contract.Models.Identities
{
    public class AdditionalParam
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public object Value { get; set; }
    }
}
