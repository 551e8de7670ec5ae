/*
 * Attribute key strings Name, Logo and Website, each equal to its field name.
 */
namespace MWallet.Contract.Constants
{
    public static class NymAttributes
    {
        public const string Name = "Name";
        public const string Logo = "Logo";
        public const string Website = "Website";
    }
}
