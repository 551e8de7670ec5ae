/*
 * Tag name keys: Name and Email carry a tilde prefix, while the others are short codes or plain
 * words.
 */
namespace MWallet.Contract.Constants
{
    public static class TagNameConstants
    {
        public const string Name = "~Name";
        public const string Email = "~Email";
        public const string VerificationTemplateId = "vtId";
        public const string Type = "t";
        public const string LastRevocationCheck = "LastRevocationCheck";
    }
}
