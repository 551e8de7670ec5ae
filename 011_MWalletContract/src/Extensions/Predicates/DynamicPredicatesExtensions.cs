/*
 * Recognises the relative-date units "days", "months" and "years" and turns a count of them into
 * Unix seconds that many units before now, in UTC. For example, ("years", 18) gives the timestamp
 * of eighteen years ago.
 */
using System;

namespace MWallet.Contract.Extensions.Predicates
{
    public static class DynamicPredicatesExtensions
    {
        /// <summary>
        /// Matching is exact and case-sensitive, so "Days" is not dynamic.
        /// </summary>
        public static bool IsDynamic(this string symbol)
        {
            if(symbol == "days" || symbol == "months" || symbol == "years")
            {
                return true;
            }

            return false;
        }

        public static long GetDynamicPredicateReferenceValue(this string symbol, int value)
        {
            switch(symbol)
            {
                case "years":
                    return DateTimeOffset.UtcNow.AddYears(-value).ToUnixTimeSeconds();

                case "months":
                    return DateTimeOffset.UtcNow.AddMonths(-value).ToUnixTimeSeconds();

                case "days":
                    return DateTimeOffset.UtcNow.AddDays(-value).ToUnixTimeSeconds();

                // Symbols that IsDynamic rejects end up here, so check with IsDynamic before
                // calling.
                default: throw new Exception("not a dynamic predicate symbol: " + symbol);
            }
        }
    }
}
