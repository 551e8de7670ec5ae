/*
 * A single restriction on a licence category, identified by its code.
 */
namespace MWallet.Contract.Models.Identities
{
    public class DriverLicenseCategoryRestriction
    {
        public string Code { get; set; }
    }
}
