/*
 * String names for document field value types: text, Unix timestamp, number.
 */
namespace MWallet.Contract.Constants
{
    public static class DocumentFieldsTypes
    {
        public const string Text = "Text";
        public const string UnixTimestamp = "UnixTimestamp";
        public const string Number = "Number";
    }
}
