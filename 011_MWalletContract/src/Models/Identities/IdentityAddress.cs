/*
 * Address parts of a registration, from country and region down to street, house, block and flat,
 * all held as strings.
 */
namespace MWallet.Contract.Models.Identities
{
    public class IdentityAddress
    {
        public string Country { get; set; }
        public string Region { get; set; }
        public string Locality { get; set; }
        public string AdministrativeCode { get; set; }
        public string Street { get; set; }
        public string House { get; set; }
        public string Block { get; set; }
        public string Flat { get; set; }
    }
}
