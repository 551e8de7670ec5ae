/*
 * Unit keys years, months and days for predicates measured until now.
 */
namespace MWallet.Contract.Constants
{
    public class DynamicPredicateTypes
    {
        public const string YearsUntilNow = "years";
        public const string MonthsUntilNow = "months";
        public const string DaysUntilNow = "days";
    }
}
