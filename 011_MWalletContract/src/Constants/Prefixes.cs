/*
 * Prefixes for Base64 PNG data URIs and self-attested predicate names.
 */
namespace MWallet.Contract.Constants
{
    public static class Prefixes
    {
        public const string Base64PngPrefix = "data:image/png;base64,";
        public const string SelfAttestedPredicatePrefix = "Predicate_";
    }
}
