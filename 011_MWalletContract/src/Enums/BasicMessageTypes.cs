/*
 * Basic message kinds backed by int: Unknown 0, Error 1, CredentialReject 2.
 */
namespace MWallet.Contract.Enums
{
    public enum BasicMessageTypes : int
    {
        Unknown = 0,
        Error,
        CredentialReject
    }
}
