/*
 * Attribute value kinds: Text 0, then Image 1, Json 2 and Date 3.
 */
namespace MWallet.Contract.Enums
{
    public enum AttributeTypeEnum
    {
        Text = 0,
        Image,
        Json,
        Date
    }
}
