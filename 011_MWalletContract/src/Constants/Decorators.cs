/*
 * Short string keys for the Did and IsDefaultList decorators.
 */
namespace MWallet.Contract.Constants
{
    public static class Decorators
    {
        public const string Did = "did";
        public const string IsDefaultList = "idl";
    }
}
