/*
 * didcomm URL prefix for connection invitations, ending in an empty c_i parameter.
 */
namespace MWallet.Contract.Constants
{
    public static class MessageUrls
    {
        public const string ConnectionInvitation = "didcomm://launch?c_i=";
    }
}
