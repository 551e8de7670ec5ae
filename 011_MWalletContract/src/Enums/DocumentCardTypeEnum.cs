/*
 * Card kinds Identity 0, CarReg 1 and Default 2, with no JSON converter.
 */
namespace MWallet.Contract.Enums
{
    public enum DocumentCardTypeEnum
    {
        Identity = 0,
        CarReg,
        Default
    }
}
