/*
 * Payload shapes for custom messages. MessageContent tags an untyped Content object with a
 * BasicMessageTypes value, a RequesterIdnp and a RecordId.
 */
using MWallet.Contract.Enums;

namespace MWallet.Contract.Models.CustomAriesMessages
{
    public class CredentialUpdateMessage
    {
        public string CredentialState { get; set; }
    }

    public class ErrorMessage
    {
        public string ErrorCode { get; set; }
    }

    public class MessageContent
    {
        public BasicMessageTypes Type { get; set; }
        public object Content { get; set; }
        public string RequesterIdnp { get; set; }
        public string RecordId { get; set; }
    }
}
