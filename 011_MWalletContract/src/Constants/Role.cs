/*
 * Role name strings for administrators and operators, equal to their field names.
 */
namespace MWallet.Contract.Constants
{
    public static class Role
    {
        public const string Administrator = "Administrator";
        public const string Operator = "Operator";
    }
}
