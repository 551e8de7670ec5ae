/*
 * Paged result wrapper: a long Total, an int Length, and the items, whose type T must be a class.
 */
using System.Collections.Generic;

namespace MWallet.Contract.Models.Pagination
{
    public class FilteredResponseViewModel<T> where T : class
    {
        public long Total { get; set; }
        public int Length { get; set; }
        public IEnumerable<T> Data { get; set; }
    }
}
