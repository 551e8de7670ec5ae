/*
 * Holds a child's family name, given name and IDNP.
 */
namespace MWallet.Contract.Models.Identities
{
    public class Child
    {
        public string FamilyName { get; set; }
        public string GivenName { get; set; }
        public string IDNP { get; set; }
    }
}
