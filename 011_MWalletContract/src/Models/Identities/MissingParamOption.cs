/*
 * One option of a missing parameter: an untyped value and its title.
 */
namespace MWallet.Contract.Models.Identities
{
    public class MissingParamOption
    {
        public object Value { get; set; }
        public string Title { get; set; }
    }
}
