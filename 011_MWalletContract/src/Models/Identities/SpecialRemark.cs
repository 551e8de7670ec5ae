/*
 * Wraps one remark text, whereas Vehicle stores its remarks as plain strings.
 */
namespace MWallet.Contract.Models.Identities
{
    public class SpecialRemark
    {
        public string Remark { get; set; }
    }
}
