/*
 * Value type label for remote config entries, with JSON spelled uppercase.
 */
namespace MWallet.Contract.Constants
{
    public static class RemoteConfigValueTypes
    {
        public const string Json = "JSON";
    }
}
