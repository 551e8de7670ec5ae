/*
 * Names of proof kinds: public key, IDNP, children, vehicles, subjects and BoProofRequest, each
 * equal to its field name.
 */
namespace MWallet.Contract.Constants
{
    public static class ProofNames
    {
        public const string PublicKey = "PublicKey";
        public const string IDNP = "IDNP";
        public const string Children = "Children";
        public const string Vehicles = "Vehicles";
        public const string Subjects = "Subjects";
        public const string BoProofRequest = "BoProofRequest";
    }
}
