/*
 * Sort direction 0 or 1; with no converter, System.Text.Json writes numbers.
 */
using System.Text.Json.Serialization;

namespace MWallet.Contract.Enums
{
    public enum OrderTypeEnum
    {
        OrderBy = 0,
        OrderByDescending = 1
    }
}
