/*
 * One named field of a generic document, with a type label and an untyped value.
 */
namespace MWallet.Contract.Models.Identities
{
    public class DocumentField
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public object Value { get; set; }
    }
}
