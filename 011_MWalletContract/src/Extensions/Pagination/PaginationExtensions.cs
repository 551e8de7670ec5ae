/*
 * Applies offset paging from a search request: Skip by Start, then Take by Limit, each only when
 * set. For example, Start 20 and Limit 10 return rows 21 to 30. In the other order, Take would cut
 * first and Skip would then drop rows from inside that page.
 */
using System;
using System.Linq;
using MWallet.Contract.Exceptions;
using MWallet.Contract.Models.Pagination;

namespace MWallet.Contract.Extensions.Pagination
{
    public static class PaginationExtensions
    {
        public static IQueryable<T> Paginate<T>(this IQueryable<T> query, BaseSearchRequestModel request)
        {
            try
            {
                if (request.Start.HasValue)
                {
                    query = query.Skip(request.Start.Value);
                }

                if (request.Limit.HasValue)
                {
                    query = query.Take(request.Limit.Value);
                }

                return query;
            }
            catch (Exception)
            {
                // Any failure, such as a null request, is reported under this one error id.
                throw new BadArgumentException("incorectPagination", "Was An exception in Paginate");
            }
        }
    }
}
