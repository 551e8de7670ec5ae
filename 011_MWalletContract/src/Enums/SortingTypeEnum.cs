/*
 * Sort direction ASC 0 or DESC 1, with no JSON string converter.
 */
namespace MWallet.Contract.Enums
{
    public enum SortingTypeEnum
    {
        ASC = 0,
        DESC = 1
    }
}
