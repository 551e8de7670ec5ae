/*
 * Custom claim type key whose value, taken via nameof, is "Username".
 */
namespace MWallet.Contract.Constants
{
    public static class CustomClaimTypes
    {
        public const string Username = nameof(Username);
    }
}
