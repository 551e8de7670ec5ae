/*
 * Key of the remote config entry that holds verification templates.
 */
namespace MWallet.Contract.Constants
{
    public static class RemoteConfigs
    {
        public const string VerificationTemplates = "VerificationTemplates";
    }
}
